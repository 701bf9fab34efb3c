using System.Collections.Generic;

namespace JalleRen.Model.Update
{
    /// <summary>
    /// 版本升级服务端配置
    /// </summary>
    public class UpdateConfigDto
    {
        /// <summary>
        /// 应用程序当前版本
        /// </summary>
        public string CurVersion { get; set; }
        /// <summary>
        /// 忽略的版本
        /// </summary>
        public string IgnoredVersion { get; set; }

        /// <summary>
        /// Flag deciding whether the update check runs.
        /// </summary>
        public bool IsCheckUpdate { get; set; }

        /// <summary>
        /// 程序集的根目录
        /// </summary>
        public string ApplicationRootDirectory { get; set; }
        /// <summary>
        /// 本地下载的根目录
        /// </summary>
        public string LocalizationRootDirectory { get; set; }
        /// <summary>
        /// 主应用程序，它会替换当前启动的程序；
        /// 如果该项为空，表示没有主应用程序，当前启动的程序就是主应用
        /// </summary>
        public MainAppDto MainApp { get; set; }
        /// <summary>
        /// 应用程序的所有进程；
        /// 它的功能是检测应用程序中所有的相关进程是否关闭
        /// </summary>
        public List<ProcessDto> Process { get; set; }
        /// <summary>
        /// 版本升级服务器接收请求的相关信息
        /// </summary>
        public RequestInfoDto RequestInfo { get; set; }
    }
}
