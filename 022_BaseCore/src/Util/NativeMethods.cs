using System;
using System.Runtime.InteropServices;

namespace BaseCore.Util
{
    /// <summary>
    /// Thin P/Invoke declarations for the user32 and shell32 calls. The constants are the values
    /// these Win32 calls expect.
    /// </summary>
    public class NativeMethods
    {
        // ENUM flags for EnumDisplaySettings:
        public const int ENUM_CURRENT_SETTINGS = -1;

        public const int CDS_UPDATEREGISTRY = 1;
        public const int CDS_TEST = 2;

        // The function succeeds
        public const int DISP_CHANGE_SUCCESSFUL = 0;
        // The computer must be restarted in order for the graphics mode to work.
        public const int DISP_CHANGE_RESTART = 1;
        // The function fails.
        public const int DISP_CHANGE_FAILED = -1;

        public const int DMDO_DEFAULT = 0;
        public const int DMDO_90 = 1;
        public const int DMDO_180 = 2;
        public const int DMDO_270 = 3;

        /// <summary>
        /// These are SystemParametersInfo actions for reading and writing the logical DPI override.
        /// </summary>
        public const int SPI_GETLOGICALDPIOVERRIDE = 0x009E;
        public const int SPI_SETLOGICALDPIOVERRIDE = 0x009F;

        /// <summary>
        /// 获取显示
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="modeNum"></param>
        /// <param name="devMode"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern int EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

        [DllImport("user32.dll")]
        public static extern int ChangeDisplaySettings(ref DEVMODE devMode, int flags);

        /// <summary>
        /// 获取DPI
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        [DllImport("user32")]
        public static extern int GetSystemMetrics(int nIndex);

        /// <summary>
        /// 设置DPI
        /// </summary>
        /// <param name="uAction"></param>
        /// <param name="uParam"></param>
        /// <param name="lpvParam"></param>
        /// <param name="fuWinIni"></param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SystemParametersInfo(int uAction, int uParam, ref int lpvParam, int fuWinIni);


        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
    }
}
