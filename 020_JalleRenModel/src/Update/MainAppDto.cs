namespace JalleRen.Model.Update
{
    /// <summary>
    /// 主应用
    /// </summary>
    public class MainAppDto
    {
        /// <summary>
        /// 应用名称
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// 更新包路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 启动参数
        /// </summary>
        public string StartupParmas { get; set; }
    }
}
