using System;
using System.IO;
using JalleRen.Core.Helpers;
using JalleRen.Model.Update;

namespace AlneTro.Core.Helpers
{
    /// <summary>
    /// 升级程序 JalleRen.Update.exe 的配置 update.yaml（程序目录下），由两边共用
    /// </summary>
    public static class AppUpgradeHelper
    {
        /// <summary>
        /// Resolved against the working directory when the type is first used, not against the
        /// executable's folder.
        /// </summary>
        private static readonly string FilePath = Path.Combine(Environment.CurrentDirectory, "update.yaml");

        /// <summary>
        /// 升级配置，文件不存在或读不出时为null
        /// </summary>
        public static UpdateConfigDto UpdateConfig = YamlFileHelper.ReadYamlFile<UpdateConfigDto>(FilePath);

        public static bool IsExistConfig => UpdateConfig != null;

        /// <summary>
        /// 更新本地配置文件
        /// </summary>
        public static void UpdateYamlFile()
        {
            // Writes the in-memory UpdateConfig back to the same path it was read from.
            YamlFileHelper.UpdateYamlFile(FilePath, UpdateConfig);
        }
    }
}
