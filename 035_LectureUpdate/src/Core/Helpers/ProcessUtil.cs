/*
 * Finds and ends processes for the updater. QueryRunProcess matches running processes against the
 * process names listed in the loaded update configuration. Taskkill force-ends one image name
 * through taskkill.exe, which it launches via ExecuteCmd. ExecuteCmd starts any program hidden
 * through the shell and reports only whether the start succeeded.
 */
using Lecture.Update.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Lecture.Update.Core.Helpers
{
    public static class ProcessUtil
    {
        /// <summary>
        /// 检测程序运行
        /// </summary>
        public static List<Process> QueryRunProcess()
        {
            // Without a complete configuration there is no process list, so the caller gets null
            // rather than an empty list.
            if (UpdateConfigHelper.IsExistConfig)
            {
                Process[] processes = Process.GetProcesses();
                var currProcesses = new List<Process>();
                foreach (var item in UpdateConfigHelper.UpdateConfig.Process)
                {
                    for (var i = 0; i < processes.Count(); i++)
                    {
                        // Case-insensitive substring match after dropping ".exe": an entry
                        // Lecture.exe becomes lecture and matches any process whose name contains
                        // it, and a process that matches several entries is added once per entry.
                        if (processes[i].ProcessName.ToLower().Contains(item.ProcessName.Replace(".exe","").ToLower()))
                        {
                            currProcesses.Add(processes[i]);
                        }
                    }
                }
                return currProcesses;
            }
            return null;
        }

        /// <summary>
        /// 通过taskkill强制结束进程
        /// </summary>
        /// <param name="pName"></param>
        public static void Taskkill(string pName)
        {
            try
            {
                App.Log.Info("....结束" + pName + "进程....");
                // /f forces termination, /t also ends child processes and /im selects by image
                // name; quotes are stripped from the name and null becomes an empty name.
                ExecuteCmd("taskkill.exe", "/f /t /im \"" + (pName ?? "").Replace("\"", "") + "\"", "runas", null);
            }
            catch (Exception ex)
            {
                App.Log.Error(ex.Message, ex);
            }
        }

        /// <param name="exeName">程序全路径，当为空时默认为cmd.exe</param>
        /// <param name="command">所需参数，当为空时启动本exe</param>
        /// <param name="verbs">默认是打开应用程序，也可以设置为打开文件夹。通过这个参数可以调起注册表中注册过的方法，如open,print,这里用到的是runas</param>
        /// <returns></returns>
        public static bool ExecuteCmd(string exeName, string command, string verbs = null, string workingDirectory = null)
        {
            App.Log.Info("启动程序：" + exeName + ",参数：" + command);
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = string.IsNullOrEmpty(exeName) ? "cmd.exe" : exeName;
            // Shell execution is required for a Verb such as runas to take effect.
            startInfo.UseShellExecute = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.CreateNoWindow = true;
            startInfo.Verb = string.IsNullOrEmpty(verbs) ? "" : verbs;
            startInfo.Arguments = string.IsNullOrEmpty(command) ? "" : command;
            startInfo.WorkingDirectory = string.IsNullOrEmpty(workingDirectory) ? "" : workingDirectory;
            try
            {
                Process.Start(startInfo);
                App.Log.Debug("runas " + command + " success...");
                return true;
            }
            catch (Exception ex)
            {
                App.Log.Debug("runas " + command + " error...", ex);
                return false;
            }
        }
    }
}
