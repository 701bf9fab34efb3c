/*
 * Loads the updater's YAML settings once, when the class is first touched, and keeps them in the
 * static UpdateConfig for the rest of the process. The static constructor looks for update.yaml in
 * the current working directory, reads it and then checks it. IsExistConfig is true only when the
 * file parsed and every required field was present. The reset and version methods change the
 * in-memory settings and write the whole object back to the same file.
 */
using System;
using System.IO;
using Lecture.Update.Model;

namespace Lecture.Update.Core.Helpers
{
    public class UpdateConfigHelper
    {
        /// <summary>
        /// 升级文件目录
        /// </summary>
        private static readonly string FileDirPath;
        /// <summary>
        /// 配置文件路径
        /// </summary>
        private static readonly string FilePath;
        /// <summary>
        /// 配置不完整
        /// </summary>
        private static bool ConfigIncomplete = false;

        /// <summary>
        /// 静态构造函数初始化
        /// </summary>
        static UpdateConfigHelper()
        {
            // This is the working directory, not the executable's folder, so which file is found
            // depends on where the process was started from.
            FileDirPath = Environment.CurrentDirectory;
            if (!Directory.Exists(FileDirPath))
            {
                Directory.CreateDirectory(FileDirPath);
            }
            FilePath = Path.Combine(FileDirPath, "update.yaml");
            LoadConfiguration();
            // Must follow LoadConfiguration, since it inspects and fills in the loaded object.
            CheckConfig();
        }

        /// <summary>
        /// 检查配置文件信息是否错误
        /// </summary>
        private static void CheckConfig()
        {
            var msg = string.Empty;
            if (UpdateConfig == null)
            {
                return;
            }
            //检测配置信息是否完善
            if (string.IsNullOrEmpty(UpdateConfig.LocalizationRootDirectory))
            {
                // Filled in memory only; the value reaches the file on the next UpdateYamlFile
                // call.
                UpdateConfig.LocalizationRootDirectory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            }
            if (string.IsNullOrEmpty(UpdateConfig.ApplicationRootDirectory))
            {
                msg = "未检测到应用程序安装目录";
            }
            if (UpdateConfig.MainApp == null)
            {
                msg = "未检测到主应用信息";
            }

            if (UpdateConfig.MainApp != null && string.IsNullOrEmpty(UpdateConfig.MainApp.AppName))
            {
                msg = "未检测到主应用名称";
            }
            if (UpdateConfig.MainApp != null && string.IsNullOrEmpty(UpdateConfig.MainApp.Path))
            {
                msg = "未检测到主应用启动路径";
            }
            if (UpdateConfig.RequestInfo == null)
            {
                msg = "未检测到更请求信息";
            }
            if (UpdateConfig.RequestInfo != null && string.IsNullOrEmpty(UpdateConfig.RequestInfo.Url))
            {
                msg = "未检测到更新地址";
            }
            // Each failed check overwrites msg, so only the last failure is logged; e.g. a missing
            // MainApp together with a missing Url reports only the Url message. Any failure marks
            // the config incomplete.
            ConfigIncomplete = !string.IsNullOrEmpty(msg);

            App.Log.Debug("检测配置出错："+ msg);

        }


        public static Boolean IsExistConfig
        {
            get { return UpdateConfig != null && !ConfigIncomplete; }
        }


        /// <summary>
        /// 升级配置
        /// </summary>
        public static UpdateConfigDto UpdateConfig;


        /// <summary>
        /// 加载配置文件并创建相应的实体类
        /// </summary>
        private static void LoadConfiguration()
        {
            UpdateConfig = YamlFileHelper.ReadYamlFile<UpdateConfigDto>(FilePath);
        }

        public static void ResetCheckUpdate()
        {
            // Expects UpdateConfig to be loaded; a missing or unreadable file leaves it null.
            UpdateConfig.IsCheckUpdate = false;
            UpdateYamlFile();
        }

        /// <summary>
        /// 更新本地配置文件
        /// </summary>
        public static void UpdateYamlFile()
        {
            YamlFileHelper.UpdateYamlFile<UpdateConfigDto>(FilePath, UpdateConfig);
        }

        /// <summary>
        /// 更新当前版本号
        /// </summary>
        public static void ChangeCurrVersion()
        {
            UpdateConfig.CurVersion = App.UpdateInfo.Code;
            UpdateYamlFile();
        }


    }
}
