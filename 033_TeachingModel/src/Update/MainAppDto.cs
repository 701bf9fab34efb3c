namespace Teaching.Model.Update
{
    /// <summary>
    /// Main program the updater starts after updating.
    /// </summary>
    public class MainAppDto
    {
        /// <summary>
        /// 应用名称（必须以exe结尾）
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// 路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 启动参数，最后启动主程序是用到
        /// </summary>
        public string StartupParmas { get; set; }
    }
}
