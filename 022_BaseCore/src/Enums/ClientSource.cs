namespace BaseCore.Enums
{
    /// <summary>
    /// 客户端来源
    /// </summary>
    public enum ClientSource
    {
        LAUNCHER,
        JALLEREN
    }
}
