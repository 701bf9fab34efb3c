using System.Runtime.InteropServices;

namespace BaseCore.Util
{
    /// <summary>
    /// 网络工具类
    /// </summary>
    public class NetworkUtil
    {
        /*Description：函数返回本地系统的连接状态
        *Parameters：
        *lpdwFlags, // out, optional -- 用于接受网络连接描述
        *dwReserved // int, must be 0 -- 保留字段，必须为0
        *Return Value：
        *TRUE，系统已经连接Internet；FALSE，没有连接Internet。*/
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(ref System.IntPtr dwFlag, int reservedValue);

        /*
        // Introduction：Indicates whether any network connection is available
        // Return Value:
        // Returns true if a network connection is available
        */
        [DllImport("sensapi.dll", SetLastError = true)]
        private extern static bool IsNetworkAlive(out int connectionDescription);

        /// <summary>
        /// Only a LAN result is confirmed with a second check. Any other alive result is trusted as
        /// it is.
        /// </summary>
        private const int LanNetworkConnectedFlag = 1;

        /// <summary>
        /// 判断有无Internet连接
        /// </summary>
        public static bool IsInternetConnected
        {
            get
            {
                bool result;
                int connectionDescription;
                //运用系统API判断网络是否连接
                result = IsNetworkAlive(out connectionDescription);
                // SetLastError is not set on the wininet import, so this later check reads a stale
                // error code rather than one from InternetGetConnectedState.
                if (Marshal.GetLastWin32Error() != 0)
                {
                    Log.Error("通过IsNetworkAlive非托管DLL函数，获取网络状态时，遇到异常！");
                }
                if (result && connectionDescription == LanNetworkConnectedFlag)
                {
                    System.IntPtr intPtr;
                    intPtr = new System.IntPtr();
                    //判断网络连接方式
                    result = InternetGetConnectedState(ref intPtr, 0);
                    if (Marshal.GetLastWin32Error() != 0)
                    {
                        Log.Error("通过InternetGetConnectedState非托管DLL函数，获取网络状态时，遇到异常！");
                    }
                }

                return result;
            }
        }
    }
}
