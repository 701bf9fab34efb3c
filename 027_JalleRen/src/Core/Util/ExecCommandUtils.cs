/*
 * Force-ends a process and its child processes by image name. It runs taskkill through a hidden,
 * elevated cmd.exe and logs any failure instead of throwing.
 */
using System;
using System.Diagnostics;

namespace JalleRen.Core.Util;

public class ExecCommandUtils
{
    /// <summary>
    /// These characters have special meaning to cmd.exe. A name that contains any of them is logged
    /// and never put on the command line.
    /// </summary>
    private static readonly char[] CommandMetaCharacters = { '&', '|', '<', '>', '^', '"', '%', '\r', '\n' };

    public static void Taskkill(string pName)
    {
        try
        {
            if (!string.IsNullOrEmpty(pName) && pName.IndexOfAny(CommandMetaCharacters) >= 0)
            {
                JalleRen.Logger.JalleRenLogManager.DefaultLogger.Error("invalid process name", new ArgumentException(nameof(pName)));
                return;
            }

            // The "runas" verb with UseShellExecute asks Windows for elevation, so Process.Start
            // can throw if elevation is refused. The catch below logs that.
            ExecuteCmd($"/s /c taskkill /f /t /im {pName}", "runas");
        }
        catch (Exception ex)
        {
            JalleRen.Logger.JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
        }
    }

    /// <summary>
    /// 通过调用cmd执行窗口执行命令
    /// </summary>
    /// <param name="command">窗口命令</param>
    /// <param name="verbs">是否以管理员权限执行 runas管理员权限</param>
    private static void ExecuteCmd(string command, string verbs)
    {
        Process.Start(new ProcessStartInfo
        {
            FileName = "cmd.exe",
            Verb = verbs,
            Arguments = command,
            UseShellExecute = true,
            WindowStyle = ProcessWindowStyle.Hidden,
            CreateNoWindow = true
        });
    }
}
