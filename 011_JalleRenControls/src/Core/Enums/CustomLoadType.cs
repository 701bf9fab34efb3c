namespace JalleRen.Controls.Core.Enums
{
    /// <summary>
    /// 加载遮罩的样式：DEFAULT 铺满 LoadingBackground，IMMERSIVE 透出下面的页面
    /// </summary>
    public enum CustomLoadType
    {
        DEFAULT,
        IMMERSIVE
    }
}
