/*
 * Polls whether the internet is reachable and reports each result through
 * InternetConnectInfoUpdated. A timer created idle in the static constructor starts running once
 * StartUpdateInternetConnectInfo sets the host list and period. Each check asks WinInet for a
 * connection, pings the hosts in order until one answers, and stores IsConnectInternet and
 * PingTime before raising the event. Losing network availability pauses the timer and regaining it
 * resumes the timer; an address change triggers an immediate check.
 */
namespace JalleRen.Core.Helpers
{
  using JalleRen.Core.Util;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Net.NetworkInformation;
  using System.Threading;
  using System.Threading.Tasks;

  public class NetworkMonitorHelper
  {
    private const int Timeout = 10000;
    private const int NetworkStatusGoodAndGeneralThreshold = 75;
    private const int NetworkStatusGeneralAndBadThreshold = 150;
    private static readonly string[] DefaultHostNameOrAddresses = new[] { "baidu.com", "114.114.114.114", "8.8.8.8" };
    private static readonly Timer timer;
    private static int currentPeriod;
    private static List<string> HostNameOrAddresses = new List<string>();

    /// <summary>
    /// 是否能连接上外网
    /// </summary>
    public static bool IsConnectInternet { get; set; } = true;

    public static long PingTime { get; set; }

    static NetworkMonitorHelper()
    {
      // 状态检查定时器
      timer = new Timer(_ => UpdateInternetConnectInfoAsync());
    }

    [System.Runtime.InteropServices.DllImport("winInet.dll")]
    private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

    /// <summary>
    /// 指示是否能连接上网络，action 参数表示是否能连接上外网
    /// </summary>
    public static event Action<bool, long> InternetConnectInfoUpdated;

    public static void StartUpdateInternetConnectInfo(
      int period = 60_000,
      List<string> hostNameOrAddresses = null,
      bool isAppendHostNameOrAddress = true)
    {
      // Null or empty input uses the three defaults. Otherwise the given hosts are appended after
      // the defaults, or, with isAppendHostNameOrAddress false, the caller's own list is used as
      // is, so later changes to it reach the checks.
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
      // Due time 0 runs the first check at once, then one every period milliseconds, 60 seconds by
      // default.
      timer.Change(0, currentPeriod);

      NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
      NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;

      // 当IP改变时更新状态信号
      NetworkChange.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;
      NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
    }

    private static void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
    {
      UpdateInternetConnectInfoAsync();
    }

    public static void StopUpdateInternetConnectInfo()
    {
      PauseUpdateInternetConnectInfo();
      NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
    }

    public static NetworkStatus Convert2NetworkStatus(long pingTime)
    {
      NetworkStatus status = NetworkStatus.Bad;
      // A negative time, such as the -1 from a failed check, is Bad; for example 60 ms is Good,
      // 100 ms General and 200 ms Bad.
      if (pingTime >= 0)
      {
        if (pingTime <= NetworkStatusGoodAndGeneralThreshold)
        {
          status = NetworkStatus.Good;
        }
        else if (pingTime <= NetworkStatusGeneralAndBadThreshold)
        {
          status = NetworkStatus.General;
        }
      }

      return status;
    }

    private static void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
    {
      if (e.IsAvailable)
      {
        ContinueUpdateInternetConnectInfo();
      }
      else
      {
        // Polling stops, but one check still runs so listeners get a result for the lost network.
        PauseUpdateInternetConnectInfo();

        // 通知主页面，暂停更新网络状态，手动改变状态：无信号，故障
        UpdateInternetConnectInfoAsync();
      }
    }

    private static void PauseUpdateInternetConnectInfo()
    {
      // A due time of -1 disables the timer but keeps the period for
      // ContinueUpdateInternetConnectInfo.
      timer.Change(-1, currentPeriod);
    }

    private static void ContinueUpdateInternetConnectInfo()
    {
      timer.Change(0, currentPeriod);
    }

    private static async Task UpdateInternetConnectInfoAsync()
    {
      bool successState = false;
      long pingTime = -1;
      int flag = 0;
      if (InternetGetConnectedState(ref flag, 0))
      {
        int index = 0;
        // Stops at the first host that answers. With the defaults, if the first ping fails and the
        // second returns in 30 ms, the result is true and 30, and the third host is not pinged. If
        // WinInet reports no connection, nothing is pinged and the result is false and -1.
        while (!successState && index < HostNameOrAddresses.Count())
        {
          (successState, pingTime) = await SendPingAsync(HostNameOrAddresses[index++]).ConfigureAwait(false);
        }
      }

      IsConnectInternet = successState;
      PingTime = pingTime;
      // Runs on a timer or thread-pool thread, so subscribers that touch UI must marshal to their
      // own thread.
      InternetConnectInfoUpdated?.Invoke(IsConnectInternet, PingTime);
    }

    private static async Task<(bool successState, long time)> SendPingAsync(string hostNameOrAddress)
    {
      var successState = false;
      long pingTime = -1;
      using (var ping = new Ping())
      {
        // Any exception, such as an unresolvable host name, is swallowed; like any non-Success
        // reply, it yields false and -1.
        try
        {
          var reply = await ping.SendPingAsync(hostNameOrAddress, Timeout).ConfigureAwait(false);
          if (reply.Status == IPStatus.Success)
          {
            successState = true;
            pingTime = reply.RoundtripTime;
          }
        }
        catch
        {
        }
      }

      return (successState, pingTime);
    }
  }
}
