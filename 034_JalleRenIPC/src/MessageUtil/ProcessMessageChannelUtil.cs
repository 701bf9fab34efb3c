/*
 * Sends a string to another process's window with the Win32 WM_COPYDATA message, finding the
 * target either by window title or by process name. Both paths fill the same CopyDataStruct and
 * call SendMessage, which blocks until the target has handled it. When no target window is found,
 * they return without sending anything or signalling failure.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace JalleRen.IPC.MessageUtil
{
    public class ProcessMessageChannelUtil
    {
        /// <summary>
        /// Field order and types mirror the native COPYDATASTRUCT that WM_COPYDATA expects; lpData
        /// is marshalled as an ANSI null-terminated string.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        public const int WM_COPYDATA = 0x004A;

        /// <param name="dwData">小于 1 即可</param>
        public static void SendMessage(string windowName, IntPtr dwData, string strMsg = null)
        {
            // With a null class name, FindWindow matches on window title only, and returns
            // IntPtr.Zero when no window has that title.
            IntPtr ptrWnd = FindWindow(null, windowName);
            if (ptrWnd != IntPtr.Zero)
            {
                CopyDataStruct cds;
                cds.dwData = dwData;
                cds.lpData = strMsg == null ? string.Empty : strMsg;
                // cbData counts bytes in the system default ANSI encoding, plus one for the
                // terminating null. For "abc" that is 3 + 1 = 4; for a null or empty message it is
                // 1.
                cds.cbData = Encoding.Default.GetBytes(strMsg == null ? string.Empty : strMsg).Length + 1;

                int wParam = 0;

                SendMessage(ptrWnd, WM_COPYDATA, wParam, ref cds);
            }
        }

        public static void SendMessageByProcess(string processName, IntPtr dwData, string strMsg = null)
        {
            var processes = System.Diagnostics.Process.GetProcessesByName(processName);

            if (processes.FirstOrDefault() == null)
            {
                return;
            }

            // Only the first matching process is used; MainWindowHandle is zero when that process
            // has no main window.
            IntPtr ptrWnd = processes.FirstOrDefault().MainWindowHandle;

            if (ptrWnd == IntPtr.Zero)
            {
                return;
            }

            if (ptrWnd != IntPtr.Zero)
            {
                CopyDataStruct cds;
                cds.dwData = dwData;
                cds.lpData = strMsg == null ? string.Empty : strMsg;
                cds.cbData = Encoding.Default.GetBytes(strMsg == null ? string.Empty : strMsg).Length + 1;

                int wParam = 0;

                SendMessage(ptrWnd, WM_COPYDATA, wParam, ref cds);
            }
        }
    }
}
