/*
 * Works out the folders that hold the configuration files under the current user's application
 * data folder, caches them and creates them when needed. ConfigurationDirectory is built on
 * JalleRenAppDataDirectory. Each getter checks its folder on every read, so a folder deleted while
 * the program runs is created again.
 */
using System.IO;

namespace JalleRen.Core.Configuration
{
    /// <summary>
    /// 配置文件
    /// </summary>
    class ConfigurationFile
    {
        /// <summary>
        /// JalleRen程序数据目录
        /// </summary>
        public static string JalleRenAppDataDirectory
        {
            get
            {
                // The path is computed once and kept in the static field; only the existence check
                // repeats on later reads.
                if(string.IsNullOrWhiteSpace(jalleRenAppDataDirectory))
                {
                    jalleRenAppDataDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "JalleRen");
                }
                if (!Directory.Exists(jalleRenAppDataDirectory))
                {
                    Directory.CreateDirectory(jalleRenAppDataDirectory);
                }

                return jalleRenAppDataDirectory;
            }
        }
        private static string jalleRenAppDataDirectory;

        /// <summary>
        /// 配置文件目录
        /// </summary>
        public static string ConfigurationDirectory
        {
            get
            {
                if (string.IsNullOrWhiteSpace(configurationDirectory))
                {
                    // Reading JalleRenAppDataDirectory first makes sure the parent folder exists
                    // before the child is created.
                    configurationDirectory = Path.Combine(JalleRenAppDataDirectory, "Configuration");
                }
                // Reading this property can create a folder, so it touches the disk even when a
                // caller only wants the path.
                if (!Directory.Exists(configurationDirectory))
                {
                    Directory.CreateDirectory(configurationDirectory);
                }

                return configurationDirectory;
            }
        }
        private static string configurationDirectory;

    }
}
