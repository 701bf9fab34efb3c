namespace Lecture.Update.Enums
{
    /// <summary>
    /// 更新类型（版本接口的 updateType）。
    /// </summary>
    public enum UpdateType
    {
        /// <summary>
        /// 无更新内容
        /// </summary>
        None,

        /// <summary>
        /// 安装包：下载后启动安装程序
        /// </summary>
        Package,

        /// <summary>
        /// 差异包：解压后按 update_strategy.yaml 替换文件
        /// </summary>
        Difference
    }
}
