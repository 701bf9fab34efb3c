/*
 * Declares user32 and shell32 entry points for reading and changing display modes, system metrics
 * and parameters, opening files through the shell and positioning windows. Named constants give
 * their flags and return codes.
 */
using System;
using System.Runtime.InteropServices;

namespace JalleRen.Core.Util
{
    public class NativeMethods
    {
        public const int SPI_GETLOGICALDPIOVERRIDE = 158;
        public const int SPI_SETLOGICALDPIOVERRIDE = 159;

        /// <summary>
        /// Passed as modeNum to EnumDisplaySettings to read the mode now in use instead of a
        /// numbered mode.
        /// </summary>
        public const int ENUM_CURRENT_SETTINGS = -1;

        public const int CDS_UPDATEREGISTRY = 0x01;
        /// <summary>
        /// CDS_TEST asks ChangeDisplaySettings to check a mode without applying it.
        /// CDS_UPDATEREGISTRY applies the mode and also stores it in the registry.
        /// </summary>
        public const int CDS_TEST = 0x00000002;

        /// <summary>
        /// Return values of ChangeDisplaySettings.
        /// </summary>
        public const int DISP_CHANGE_SUCCESSFUL = 0;
        public const int DISP_CHANGE_RESTART = 1;
        public const int DISP_CHANGE_FAILED = -1;

        /// <summary>
        /// Display orientation values used in the DEVMODE passed to these calls.
        /// </summary>
        public const int DMDO_DEFAULT = 0;
        public const int DMDO_90 = 1;
        public const int DMDO_180 = 2;
        public const int DMDO_270 = 3;

        [DllImport("user32.dll")]
        public static extern int EnumDisplaySettings(String deviceName, int modeNum, ref DEVMODE devMode);

        [DllImport("user32.dll")]
        public static extern int ChangeDisplaySettings(ref DEVMODE devMode, int flags);

        [DllImportAttribute("user32")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SystemParametersInfo(int uAction, int uParam, ref int lpvParam, int fuWinIni);

        [DllImport("shell32.dll")]
        public static extern nint ShellExecute(nint hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int uFlags);
    }
}
