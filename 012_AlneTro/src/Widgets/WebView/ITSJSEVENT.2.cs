namespace AlneTro.Widgets.WebView
{
    /// <summary>
    /// 调用JS方法类型
    /// </summary>
    public enum ITSJSEVENT
    {
        /// <summary>
        /// 下载
        /// </summary>
        DOWNLOAD_FILE,
        /// <summary>
        /// 文档预览
        /// </summary>
        OPEN_FILE_IN_PPT,
        /// <summary>
        /// 打开网页
        /// </summary>
        OPEN_WEB_PAGE,
        /// <summary>
        /// 开始授课
        /// </summary>
        START_TEACHING,
        /// <summary>
        /// 文件预览
        /// </summary>
        PREVIEW_FILE,
        /// <summary>
        /// 刷新页面
        /// </summary>
        RELOAD,
        /// <summary>
        /// 改变按钮前景色
        /// </summary>
        UPDATE_ICON_COLOR,
        /// <summary>
        /// 刷新服务
        /// </summary>
        REFRESH_USER_SERVICE,
        /// <summary>
        /// Event names sent from the page. Renaming a member changes the text matched by its string
        /// name.
        /// </summary>
        OPEN_TAB
    }
}
