/*
 * Supplies the application's folder under the user's ApplicationData and a Configuration folder
 * inside it, caching both paths in static fields. Each read of either property checks that its
 * folder exists and creates it if missing. A folder deleted while the program runs is therefore
 * made again on the next read.
 */
using System;
using System.IO;

namespace Teaching.Core.Configuration
{
    class ConfigurationFile
    {
        private static string jalleRenAppDataDirectory;
        private static string configurationDirectory;
        /// <summary>
        /// 获取Easy授课的AppData目录，如果没有会创建此AppData目录
        /// </summary>
        /// <value>
        /// 包含Easy授课的AppData目录
        /// </value>
        public static string JalleRenAppDataDirectory
        {
            get
            {
                if (string.IsNullOrWhiteSpace(jalleRenAppDataDirectory))
                {
                    // For example, an ApplicationData folder of <AppData> gives
                    // <AppData>\JalleRen. Only the path is cached, not the existence check.
                    jalleRenAppDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JalleRen");
                }

                if (!Directory.Exists(jalleRenAppDataDirectory))
                {
                    Directory.CreateDirectory(jalleRenAppDataDirectory);
                }

                return jalleRenAppDataDirectory;
            }
        }

        public static string ConfigurationDirectory
        {
            get
            {
                if (string.IsNullOrWhiteSpace(configurationDirectory))
                {
                    // This goes through JalleRenAppDataDirectory, so the parent folder always
                    // exists before this subfolder is created.
                    configurationDirectory = Path.Combine(JalleRenAppDataDirectory, "Configuration");
                }

                // Configuration therefore always ends up as <AppData>\JalleRen\Configuration.
                if (!Directory.Exists(configurationDirectory))
                {
                    Directory.CreateDirectory(configurationDirectory);
                }

                return configurationDirectory;
            }
        }
    }
}
