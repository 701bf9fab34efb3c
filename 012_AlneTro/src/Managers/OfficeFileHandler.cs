/*
 * Opens documents in an external office application. Inst lazily creates one shared handler.
 * OpenPPT and OpenWord first try the WPS path, and fall back to PowerPoint or Word only when
 * CheckIsUsable accepts the installed PowerPoint version. They start the process with the quoted
 * file path and attach Process_Exited to release the Process object. Each returns an empty string
 * when the launch was attempted and a user-facing message when no application is found or an
 * exception occurs.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;

using JalleRen.Core.Util;
using AlneTro.Core.Helpers;
using AlneTro.IPC;

namespace AlneTro.Managers
{
    /// <summary>
    /// office文件处理类 (单例模式)
    /// </summary>
    public class OfficeFileHandler
    {
        private static OfficeFileHandler _Inst;
        public static OfficeFileHandler Inst
        {
            get
            {
                if (_Inst == null)
                {
                    _Inst = new OfficeFileHandler();
                }
                return _Inst;
            }
        }

        /// <summary>
        /// 是否安装PPT插件
        /// </summary>
        /// <returns></returns>
        public bool IsInstallPPTAddIn()
        {
            // Always reports that the add-in is not installed.
            return false;
        }

        public string OpenPPT(string lid, string openFile)
        {
            try
            {
                var officePath = OfficeUtil.GetWpsAppPath();

                if (string.IsNullOrEmpty(officePath))
                {
                    // The Microsoft Office fallback is tried only when WPS is not found.
                    if (CheckIsUsable())
                        officePath = OfficeUtil.GetPowerPointPath();
                }

                if (string.IsNullOrEmpty(officePath))
                {
                    return "请安装WPS或2013及以上版本的PowerPoint";
                }

                // The quotes keep a path with spaces as one argument. UseShellExecute false runs
                // the executable directly, and EnableRaisingEvents is required for Exited to fire.
                var officeProcess = new Process
                {
                    StartInfo =
                    {
                        FileName = officePath,
                        Arguments = $"\"{openFile}\"",
                        UseShellExecute = false
                    },
                    EnableRaisingEvents = true
                };

                officeProcess.Exited += Process_Exited;
                // A false return is only logged, together with the count of running PowerPoint
                // processes, and the method still returns an empty string.
                if (!officeProcess.Start())
                {
                    App.Log.Error($"编辑ppt文件失败，返回false。目前的ppt进程数为：{Process.GetProcessesByName(@"POWERPNT").Length}");
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                App.Log.Error("编辑ppt文件失败", ex);
                return "编辑文件失败";
            }
        }

        public string OpenWord(string lid, string filePath)
        {
            try
            {
                var officePath = OfficeUtil.GetWpsAppPath();
                if (string.IsNullOrEmpty(officePath))
                {
                    // The Word fallback is also gated by the PowerPoint version check.
                    if (CheckIsUsable())
                        officePath = OfficeUtil.GetWordPath();
                }

                if (string.IsNullOrEmpty(officePath))
                {
                    return "请安装WPS或2013及以上版本的Word";
                }

                var officeProcess = new Process
                {
                    StartInfo =
                    {
                        FileName = officePath,
                        Arguments = $"\"{filePath}\"",
                        UseShellExecute = false
                    },
                    EnableRaisingEvents = true
                };

                officeProcess.Exited += Process_Exited;

                if (!officeProcess.Start())
                {
                    App.Log.Error($"编辑word文件失败，返回false。目前的word进程数为：{Process.GetProcessesByName(@"WINWORD").Length}");
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                App.Log.Error("编辑word文件失败", ex);
                return "编辑文件失败";
            }
        }

        private void Process_Exited(object sender, EventArgs e)
        {
            try
            {
                var process = sender as Process;
                if (process != null)
                {
                    // Close releases the Process object's resources; the application has already
                    // exited.
                    process.Close();
                }
            }
            catch (Exception ex)
            {
                App.Log.Error("关闭进程出现错误", ex);
            }
        }

        /// <summary>
        /// Null means PowerPoint is not installed. A version of 2010 or lower is rejected, so 2013
        /// passes.
        /// </summary>
        private static bool CheckIsUsable()
        {
            var version = OfficeUtil.GetPowerPointProductVersion();

            if (version == null)
            {
                App.Log.Debug("本机没有MS Office Powerpoint");
                return false;
            }

            if (version <= 2010)
            {
                App.Log.Debug($"MS Office Powerpoint 版本为：{version}");
                return false;
            }

            return true;
        }
    }


}
