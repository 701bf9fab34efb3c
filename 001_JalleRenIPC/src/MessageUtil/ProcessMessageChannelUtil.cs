/*
 * Sends a string to another Windows application with the WM_COPYDATA message. The target is found
 * either by exact window title or as the main window of a process found by name. Both senders fill
 * a CopyDataStruct, pass it by reference to the User32 SendMessage, and log any exception instead
 * of rethrowing it. If no target window is found, they return without sending.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using BaseCore.Util;

namespace JalleRenIPC.MessageUtil
{
    public class ProcessMessageChannelUtil
    {
        /// <summary>
        /// 消息键
        /// </summary>
        public const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// The field order mirrors the native COPYDATASTRUCT layout that WM_COPYDATA expects, so
        /// the fields must not be reordered.
        /// </summary>
        public struct CopyDataStruct
        {
            /// <summary>
            /// 消息扩展类型
            /// </summary>
            public IntPtr dwData;

            /// <summary>
            /// 消息长度
            /// </summary>
            public int cbData;

            /// <summary>
            /// 消息载荷
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        #region 方法

        /// <summary>
        /// 发送windows消息
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(
            IntPtr hWnd, // handle to destination window 
            int Msg, // message 
            int wParam, // first message parameter 
            ref CopyDataStruct lParam // second message parameter 
        );

        /// <summary>
        /// 获取窗口句柄
        /// </summary>
        /// <param name="lpClassName"></param>
        /// <param name="lpWindowName"></param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(
            string lpClassName,
            string lpWindowName
        );

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="windowName"></param>
        /// <param name="dwData"></param>
        /// <param name="strMsg"></param>
        public static void SendMessage(string windowName, IntPtr dwData, string strMsg = null)
        {
            // A null class name makes FindWindow match on the window title alone, and the title
            // must match exactly.
            IntPtr pt = FindWindow(null, windowName);
            if (pt != IntPtr.Zero)
            {
                CopyDataStruct cd;
                cd.dwData = dwData;
                cd.lpData = strMsg == null ? string.Empty : strMsg;
                // cbData counts the message bytes in Encoding.Default plus one for the null
                // terminator that LPStr marshalling appends. For example, "abc" gives 3 + 1 = 4,
                // and a null message gives 0 + 1 = 1.
                cd.cbData = System.Text.Encoding.Default.GetBytes(strMsg == null ? string.Empty : strMsg).Length + 1;
                int result = 0;
                try
                {
                    // SendMessage is synchronous and returns only after the target window has
                    // handled the message. Its return value is ignored here, and wParam is 0.
                    SendMessage(pt, WM_COPYDATA, result, ref cd);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
        }

        /// <summary>
        /// 发送进程消息
        /// </summary>
        /// <param name="processName"></param>
        /// <param name="dwData"></param>
        /// <param name="strMsg"></param>
        public static void SendMessageByProcess(string processName, IntPtr dwData, string strMsg = null)
        {
            var process = System.Diagnostics.Process.GetProcessesByName(processName);
            //进程未启动
            if (process.FirstOrDefault() == null) return;
            // Only the first process with that name is used, and MainWindowHandle is zero when
            // that process has no main window, in which case nothing is sent.
            IntPtr pt = process.FirstOrDefault().MainWindowHandle;
            //找到主窗口
            if (pt == IntPtr.Zero)
            {
                return;
            }

            if (pt != IntPtr.Zero)
            {
                CopyDataStruct cd;
                cd.dwData = dwData;
                cd.lpData = strMsg == null ? string.Empty : strMsg;
                cd.cbData = System.Text.Encoding.Default.GetBytes(strMsg == null ? string.Empty : strMsg).Length + 1;
                int result = 0;
                try
                {
                    SendMessage(pt, WM_COPYDATA, result, ref cd);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
        }
        #endregion
    }
}
