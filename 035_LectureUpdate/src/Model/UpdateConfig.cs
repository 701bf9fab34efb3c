using System.Collections.Generic;

namespace Lecture.Update.Model
{
    /// <summary>
    /// json文件对应对象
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
        /// 是否检测更新
        /// </summary>
        public bool IsCheckUpdate { get; set; }

        /// <summary>
        /// 程序根目录
        /// </summary>
        public string ApplicationRootDirectory { get; set; }
        /// <summary>
        /// 应用程序目录
        /// </summary>
        public string LocalizationRootDirectory { get; set; }

        /// <summary>
        /// 主应用
        /// </summary>
        public MainAppDto MainApp { get; set; }

        /// <summary>
        /// 需要结束的进程
        /// </summary>
        public List<ProcessDto> Process { get; set; }

        /// <summary>
        /// 请求服务器
        /// </summary>
        public RequestInfoDto RequestInfo { get; set; }
    }

    /// <summary>
    /// Server request settings read from the update config. Without a JsonProperty attribute,
    /// renaming a member such as Parmas or ClientInfo changes the JSON key it binds to.
    /// </summary>
    public class RequestInfoDto
    {
        /// <summary>
        /// url地址
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public string Parmas { get; set; }
        /// <summary>
        /// 客户端信息
        /// </summary>
        public string ClientInfo { get; set; }
        /// <summary>
        /// 请求类型
        /// </summary>
        public string Method { get; set; }
    }
}
