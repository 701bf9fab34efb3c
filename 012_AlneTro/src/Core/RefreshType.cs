namespace AlneTro.Core
{
    /// <summary>
    /// 刷新类型
    /// </summary>
    public enum RefreshType
    {
        Left,
        Right,
        Content
    }
}
