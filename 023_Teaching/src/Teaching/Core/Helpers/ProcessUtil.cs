/*
 * Static helpers that check for, kill and start external processes through
 * System.Diagnostics.Process. RunPorcess and RunasPorcess share DoPorcess, which launches through
 * the shell with a hidden window. AsyncRunApp starts a process either visibly or windowless. The
 * start methods log any failure rather than throw.
 */
using System;
using Teaching.Core.Util;

namespace Teaching.Core.Helpers
{
    public static class ProcessUtil
    {
        /// <summary>
        /// 通过进程名称检测运行程序
        /// </summary>
        public static bool CheckProcessByName(string processName)
        {
            // Expects the process name without a path or .exe extension; any running instance
            // makes the result true.
            System.Diagnostics.Process[] temp = System.Diagnostics.Process.GetProcessesByName(processName);
            if (temp != null && temp.Length != 0)
            {
                return true;
            }
            return false;
        }

        public static void KillApplication(string appName)
        {
            System.Diagnostics.Process[] myproc = System.Diagnostics.Process.GetProcesses();
            for (int i = 0; i < myproc.Length; i++)
            {
                // Matching is a case-insensitive substring test, so every process whose name
                // contains appName is killed; for example, "note" matches "notepad". An exception
                // from Kill stops the loop and propagates.
                if (myproc[i].ProcessName.ToLower().Contains(appName.ToLower()))
                    myproc[i].Kill();
            }
        }

        public static bool RunPorcess(string workingDirectory, string fileName, string args = null)
        {
            return DoPorcess(null, workingDirectory, fileName, args);
        }

        public static bool RunasPorcess(string workingDirectory, string fileName, string args = null)
        {
            return DoPorcess("runas", workingDirectory, fileName, args);
        }

        public static bool DoPorcess(string verb, string workingDirectory, string fileName, string args)
        {
            System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo();
            // Shell execution is required for the runas verb to take effect.
            p.UseShellExecute = true;
            p.WorkingDirectory = workingDirectory;
            p.FileName = fileName;
            if (verb != null)
            {
                p.Verb = verb;
            }

            if (args != null)
            {
                p.Arguments = args;
            }

            p.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            try
            {
                System.Diagnostics.Process.Start(p);
                Log.Debug("启动 " + fileName + " 进程，不能保证进程一定启动成功");
                // True only means Start did not throw; the launched process may still fail.
                return true;
            }
            catch (Exception e)
            {
                Log.Debug("启动 " + fileName + " 进程失败，" + e.Message, e);
                return false;
            }

        }

        public static void AsyncRunApp(string filePath, string args, string dir, bool show)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = filePath;
            process.StartInfo.Arguments = args;
            process.StartInfo.WorkingDirectory = dir;
            // Visible runs go through the shell with a window. Hidden runs start directly, with no
            // window and with standard input, output and error redirected.
            if (show)
            {
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.RedirectStandardInput = false;
                process.StartInfo.RedirectStandardOutput = false;
                process.StartInfo.RedirectStandardError = false;
                process.StartInfo.CreateNoWindow = false;
            }
            else
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
            }
            try
            {
                process.Start();
                // Close frees this Process object's resources without waiting for the started
                // process or ending it.
                process.Close();
                Log.Debug("AsyncRunApp：启动 " + filePath + " 进程，不能保证进程一定启动成功");
            }
            catch (Exception e)
            {
                Log.Debug("AsyncRunApp：启动 " + filePath + " 进程失败，" + e.Message, e);
            }
        }
    }
}
