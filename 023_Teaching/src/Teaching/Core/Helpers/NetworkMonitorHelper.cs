/*
 * Tracks whether the internet is reachable by pinging a list of hosts on a timer, publishing the
 * outcome through static properties and the InternetConnectInfoUpdated event.
 * StartUpdateInternetConnectInfo sets the host list and period, fires a first check at once and
 * subscribes to system network-change events. Those events either trigger an extra check or pause
 * and resume the timer. Each check first asks WinINet whether any connection exists, then tries
 * hosts in order until one answers. StopUpdateInternetConnectInfo halts the timer and detaches the
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Teaching.Core.Helpers
{
    public class NetworkMonitorHelper
    {
        /// <summary>
        /// 联网检测超时时间
        /// </summary>
        private const int Timeout = 10000;
        /// <summary>
        /// 良好和一般情况阈值
        /// </summary>
        private const int NetworkStatusGoodAndGeneralThreshold = 75;
        /// <summary>
        /// 一般和不好的情况阈值
        /// </summary>
        private const int NetworkStatusGeneralAndBadThreshold = 150;

        /// <summary>
        /// Created in the static constructor without a due time, so nothing runs until Start or
        /// Continue calls Change.
        /// </summary>
        private static readonly Timer timer;
        
        private static int currentPeriod;

        /// <summary>
        /// 是否连通外网
        /// </summary>
        public static bool IsConnectInternet { get; set; } = true;
        public static long PingTime { get; set; } = 0;
        public static event Action<bool,long> InternetConnectInfoUpdated;
        
        static NetworkMonitorHelper()
        {
            // The returned Task is not awaited, so each tick starts an independent check.
            timer = new Timer(a => UpdateInternetConnectInfoAsync());
        }

        private static readonly string[] DefaultHostNameOrAddresses = new[] {"baidu.com", "114.114.114.114","8.8.8.8"};
        
        private static List<string> HostNameOrAddresses = new List<string>();

        /// <summary>
        /// 开始更新外网状态
        /// </summary>
        /// <param name="period">更新网络时间间隔，默认为1分钟</param>
        /// <param name="hostNameOrAddresses">域名</param>
        /// <param name="isAppendHostNameOrAddress">是否增加默认域名</param>
        public static void StartUpdateInternetConnectInfo(int period = 60000, List<string> hostNameOrAddresses = null, bool isAppendHostNameOrAddress = true)
        {
            // A null or empty list uses the defaults. A non-empty list is appended to the
            // defaults, or replaces them when isAppendHostNameOrAddress is false, in which case
            // the caller's own list object is kept.
            if (!CollectionUtil.IsNullOrEmpty(hostNameOrAddresses))
            {
                if (isAppendHostNameOrAddress)
                {
                    HostNameOrAddresses = new List<string>(DefaultHostNameOrAddresses);
                    HostNameOrAddresses.AddRange(hostNameOrAddresses);
                }
                else
                {
                    HostNameOrAddresses = hostNameOrAddresses;                    
                }
            }
            else
            {
                HostNameOrAddresses = new List<string>(DefaultHostNameOrAddresses);                
            }

            currentPeriod = period;
            // A due time of 0 runs a check immediately, then one every period milliseconds (60000
            // by default).
            timer.Change(0, currentPeriod);
            // Removing each handler before adding it keeps repeated Start calls from attaching it
            // twice.
            NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
            NetworkChange.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;
            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
        }

        private static void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            UpdateInternetConnectInfoAsync();
        }

        /// <summary>
        /// 停止更新外网状态
        /// </summary>
        public static void StopUpdateInternetConnectInfo()
        {
            PauseUpdateInternetConnectInfo();
            NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
            NetworkChange.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;
        }
        
        public static NetworkStatus Convert2NetworkStatus(long pingTime)
        {
            // Negative times, such as the -1 from a failed check, count as Bad. For example, 40
            // gives Good, 100 gives General and 151 gives Bad.
            NetworkStatus networkStatus = NetworkStatus.Bad;
            if (pingTime >= 0)
            {
                if (pingTime <= NetworkStatusGoodAndGeneralThreshold)
                {
                    networkStatus = NetworkStatus.Good;
                }
                else if (pingTime <= NetworkStatusGeneralAndBadThreshold)
                {
                    networkStatus = NetworkStatus.General;
                }
            }

            return networkStatus;
		}

        private static void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // When the network comes back, polling resumes with an immediate check; when it goes
            // away, polling stops and one check runs so listeners learn the new state.
            if (e.IsAvailable)
            {                
                ContinueUpdateInternetConnectInfo();
            }
            else
            {
                PauseUpdateInternetConnectInfo();
                UpdateInternetConnectInfoAsync();
            }
        }

        /// <summary>
        /// 暂停更新外网状态
        /// </summary>
        private static void PauseUpdateInternetConnectInfo()
        {
            // An infinite due time stops further ticks while keeping the period for
            // ContinueUpdateInternetConnectInfo.
            timer.Change(System.Threading.Timeout.Infinite, currentPeriod);
        }

        /// <summary>
        /// 继续更新外网状态
        /// </summary>
        private static void ContinueUpdateInternetConnectInfo()
        {
            timer.Change(0, currentPeriod);
        }

        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        /// <summary>
        /// 异步更新外网状态
        /// </summary>
        /// <returns></returns>
        private static async Task UpdateInternetConnectInfoAsync()
        {
            var pingSuccess = false;
            long pingTime = -1;
            var flags = 0;
            
            // If WinINet reports no connection, no host is pinged and the result stays false with
            // -1.
            var isConnected = InternetGetConnectedState(ref flags, 0);
            if (isConnected)
            {
                var i = 0;
                // Hosts are tried in list order and the loop ends at the first success, so
                // PingTime is that host's round trip; if every host fails, it is -1.
                while (!pingSuccess && i < HostNameOrAddresses.Count())
                {
                    var result = await SendPingAsync(HostNameOrAddresses[i++]).ConfigureAwait(false);
                    (pingSuccess, pingTime) = result;
                }
            }

            IsConnectInternet = pingSuccess;
            PingTime = pingTime;
            // The event is raised after every check, whether or not the state changed, on
            // whichever thread ran the check.
            InternetConnectInfoUpdated?.Invoke(IsConnectInternet, PingTime);
        }

        /// <summary>
        /// 异步Ping
        /// </summary>
        /// <param name="hostNameOrAddress"></param>
        /// <returns></returns>
        private static async Task<(bool pingSuccess, long pingTime)> SendPingAsync(string hostNameOrAddress)
        {            
            var pingSuccess = false;
            long pingTime = -1;
            using (var ping = new Ping())
            {
                // Any exception from the ping, and any non-success status, yields (false, -1)
                // instead of throwing.
                try
                {
                    var reply = await ping.SendPingAsync(hostNameOrAddress, Timeout).ConfigureAwait(false);                    
                    if (reply.Status == IPStatus.Success)
                    {                        
                        pingSuccess = true;
                        pingTime = reply.RoundtripTime;
                    }
                }
                catch { }
            }

            return (pingSuccess, pingTime);
        }
    }
}
