namespace JalleRen.Model.Update
{
    /// <summary>
    /// A process to check when updating; ProcessName identifies it and Path locates it.
    /// </summary>
    public class ProcessDto
    {
        /// <summary>
        /// 进程名称
        /// </summary>
        public string ProcessName { get; set; }
        /// <summary>
        /// 路径
        /// </summary>
        public string Path { get; set; }
    }
}
