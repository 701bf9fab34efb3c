using System.Collections.Generic;

// 客户端自动升级
namespace Teaching.Model.Update
{
    /// <summary>
    /// Settings for automatic client updates; CurVersion and IgnoredVersion are kept as text.
    /// </summary>
    public class UpdateConfigDto
    {
        /// <summary>
        /// 当前版本
        /// </summary>
        public string CurVersion { get; set; }

        /// <summary>
        /// 忽略的版本
        /// </summary>
        public string IgnoredVersion { get; set; }

        /// <summary>
        /// 是否开启无版本检查
        /// </summary>
        public bool IsCheckUpdate { get; set; }

        /// <summary>
        /// 应用程序根目录
        /// </summary>
        public string ApplicationRootDirectory { get; set; }

        /// <summary>
        /// 服务器生成的MD5(.upd)所在的本地路径
        /// </summary>
        public string LocalizationRootDirectory { get; set; }

        /// <summary>
        /// 主程序
        /// </summary>
        public MainAppDto MainApp { get; set; }

        /// <summary>
        ///  要更新副程序列表
        /// </summary>
        public List<ProcessDto> Process { get; set; }

        /// <summary>
        /// 请求信息
        /// </summary>
        public RequestInfoDto RequestInfo { get; set; }
    }
}
