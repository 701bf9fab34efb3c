namespace AlneTro.Widgets.WebView
{
    /// <summary>
    /// Numeric values follow declaration order, from DOWNLOAD_FILE as 0 to OPEN_TAB as 8.
    /// </summary>
    public enum ITSJSEVENT
    {
        DOWNLOAD_FILE,    // 文件下载
        OPEN_FILE_IN_PPT, // PPT方式打开文件
        OPEN_WEB_PAGE,    // 打开网页
        START_TEACHING,   // 开始授课
        PREVIEW_FILE,     // 文件预览
        RELOAD,           // 刷新
        UPDATE_ICON_COLOR,//刷新色码颜色
        REFRESH_USER_SERVICE, //刷新用户服务
        OPEN_TAB,       //打开新标签页
    }
}
