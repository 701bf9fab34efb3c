namespace Teaching.Model.Update
{
    /// <summary>
    /// Secondary program handled by the updater; name must end in exe.
    /// </summary>
    public class ProcessDto
    {
        /// <summary>
        /// 应用名称（必须以exe结尾）
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// 路径
        /// </summary>
        public string Path { get; set; }
    }
}
