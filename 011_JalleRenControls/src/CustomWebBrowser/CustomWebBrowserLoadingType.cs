namespace JalleRen.Controls.CustomWebBrowser
{
    /// <summary>
    /// 加载图片类型
    /// </summary>
    public enum CustomWebBrowserLoadingType
    {
        Loading_1
    }
}
