/*
 * Decides whether the machine is online. It asks IsNetworkAlive first; when that reports a LAN
 * connection, the answer is replaced by InternetGetConnectedState.
 */
using System;
using System.Runtime.InteropServices;

namespace JalleRen.Core.Util;

public class NetworkUtil
{
    [DllImport("wininet.dll")]
    private static extern bool InternetGetConnectedState(ref IntPtr dwFlag, int reservedValue);

    [DllImport("sensapi.dll", SetLastError = true)]
    private static extern bool IsNetworkAlive(out int connectionDescription);

    private const int LanNetworkConnectedFlag = 0x1;

    public static bool IsInternetConnected
    {
        get
        {
            bool result;
            result = IsNetworkAlive(out var connectionDescription);
            // SetLastError on this import lets GetLastWin32Error reflect the IsNetworkAlive call.
            // An error is only logged, and the result is still used.
            if (Marshal.GetLastWin32Error() != 0)
            {
                Log.Error("通过IsNetworkAlive非托管DLL函数，获取网络状态时，遇到异常！");
            }

            // The description must equal the LAN flag exactly. Any other value, or a false result,
            // returns IsNetworkAlive's answer unchanged.
            if (result && connectionDescription == LanNetworkConnectedFlag)
            {
                IntPtr modemFlags;
                modemFlags = new IntPtr();
                result = InternetGetConnectedState(ref modemFlags, 0);
                if (Marshal.GetLastWin32Error() != 0)
                {
                    Log.Error("通过InternetGetConnectedState非托管DLL函数，获取网络状态时，遇到异常！");
                }
            }

            return result;
        }
    }
}
