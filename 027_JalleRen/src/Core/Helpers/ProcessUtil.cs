/*
 * Looks up, ends and launches processes. RunPorcess and RunasPorcess both call DoPorcess, which
 * starts a hidden process through the shell, optionally with the runas verb. AsyncRunApp chooses
 * between a visible shell launch and a hidden launch with redirected streams.
 */
namespace JalleRen.Core.Helpers
{
  using JalleRen.Core.Util;
  using System.Diagnostics;

  public static class ProcessUtil
  {
    /// <summary>
    /// 检查进程状态
    /// </summary>
    /// <returns>True：存在，False：不存在</returns>
    public static bool CheckProcess(string processName)
    {
      // Matches the exact process name, which has no .exe extension.
      Process[] temp = Process.GetProcessesByName(processName);
      return temp != null && temp.Length != 0;
    }

    /// <summary>
    /// 结束指定程序
    /// </summary>
    /// <param name="appName">程序名</param>
    public static void KillApplication(string appName)
    {
      Process[] tempp = Process.GetProcesses();
      for (int i = 0; i < tempp.Length; i++)
      {
        // Case-insensitive substring match, so every process whose name contains appName is
        // killed, "note" matching "notepad" too; an empty name matches all processes.
        if (tempp[i].ProcessName.ToLower().Contains(appName.ToLower()))
        {
          tempp[i].Kill();
        }
      }
    }

    /// <summary>
    /// 启动进程
    /// </summary>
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
      ProcessStartInfo controlApp = new ProcessStartInfo();
      // The shell is needed for Verb to apply; with runas the launch goes through an elevation
      // prompt.
      controlApp.UseShellExecute = true;
      controlApp.WorkingDirectory = workingDirectory;
      controlApp.FileName = fileName;
      if (verb != null)
      {
        controlApp.Verb = verb;
      }

      if (args != null)
      {
        controlApp.Arguments = args;
      }

      controlApp.WindowStyle = ProcessWindowStyle.Hidden;
      try
      {
        Process.Start(controlApp);
        Log.Debug("启动 " + fileName + " 进程，不能保证进程一定启动成功");
        // True only means Start did not throw; the child may still fail afterwards.
        return true;
      }
      catch (System.Exception ex)
      {
        // Any exception from Start, including a declined elevation prompt, is logged and turned
        // into false.
        Log.Debug("启动 " + fileName + " 进程失败，" + ex.Message, ex);
        return false;
      }
    }

    /// <summary>
    /// 启动控制器应用
    /// </summary>
    /// <param name="filePath">文件地址</param>
    /// <param name="dir">工作目录</param>
    /// <param name="show">是否显示窗口</param>
    public static void AsyncRunApp(string filePath, string args, string dir, bool show)
    {
      using (Process p = new Process())
      {
        p.StartInfo.FileName = filePath;
        p.StartInfo.Arguments = args;
        p.StartInfo.WorkingDirectory = dir;
        if (show)
        {
          p.StartInfo.UseShellExecute = true;
          p.StartInfo.RedirectStandardInput = false;
          p.StartInfo.RedirectStandardOutput = false;
          p.StartInfo.RedirectStandardError = false;
          p.StartInfo.CreateNoWindow = false;
        }
        else
        {
          p.StartInfo.UseShellExecute = false;
          p.StartInfo.RedirectStandardInput = true;
          p.StartInfo.RedirectStandardOutput = true;
          p.StartInfo.RedirectStandardError = true;
          p.StartInfo.CreateNoWindow = true;
        }
        // Does not wait: disposing the Process object after Start releases its handle without
        // ending the child.
        p.Start();
      }
    }
  }
}
