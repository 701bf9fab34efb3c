namespace JalleRen.Check
{
    public interface ICheckable
    {
        /// <summary>
        /// 显示名字
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 附加消息
        /// </summary>
        string Message { get;}

        /// <summary>
        /// 检查等级
        /// </summary>
        Level Level { get; }

        /// <summary>
        /// Return true when the check passes; Message may be read afterwards to describe the
        /// outcome.
        /// </summary>
        bool Check();
    }

    /// <summary>
    /// Severity is only reported and logged; it does not stop later checks.
    /// </summary>
    public enum Level
    {
        Normal,
        Error,
        Fatal,
    }
}
