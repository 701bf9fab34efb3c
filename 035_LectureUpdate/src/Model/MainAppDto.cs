namespace Lecture.Update.Model
{
    /// <summary>
    /// json文件对象
    /// </summary>
    public class MainAppDto
    {
        /// <summary>
        /// app名称
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// app路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// app启动参数
        /// </summary>
        public string StartupParmas { get; set; }
    }
}
