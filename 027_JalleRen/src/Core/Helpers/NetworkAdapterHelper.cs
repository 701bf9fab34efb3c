/*
 * Lists the machine's network interfaces and classifies each one from its registry entry. It then
 * keeps only usable adapters: a known, non-virtual type, a physical address and an IPv4 address,
 * and an Up status. Wireless adapters that pass also get their current connection name.
 * GetDynamicNetworkList marks one adapter as Selected by trying three rules in turn: the GUID
 * saved in configuration, then Ethernet, then any adapter. It saves the winner's Id back to
 * configuration, so each listing can change the stored choice.
 */
namespace JalleRen.Core.Helpers
{
  using JalleRen.Core.Configuration;
  using JalleRen.Core.Model.Network;
  using JalleRen.Core.Util;
  using Microsoft.Win32;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Net.NetworkInformation;
  using System.Net.Sockets;

  public class NetworkAdapterHelper
  {
    private const string AdapterGuidKey = "AdapterGUID";

    /// <summary>
    /// Reads the saved GUID afresh for every adapter tested, so an Id written by
    /// SelectNetworkAdapter takes effect on the next listing.
    /// </summary>
    private static readonly Func<NetworkAdapter, bool> SelectByRegister = item => item.Id.Equals(JalleRenConfiguration.Common.GetStringValue(AdapterGuidKey, string.Empty));

    private static readonly Func<NetworkAdapter, bool> SelectByEthernet = item => item.NetworkAdapterType == NetworkAdapterType.Ethernet;

    /// <summary>
    /// Last fallback: accepts every adapter, so the first usable one wins when neither earlier rule
    /// matched.
    /// </summary>
    private static readonly Func<NetworkAdapter, bool> SelectByNetwork = item => true;

    /// <summary>
    /// 设置网卡ID
    /// </summary>
    /// <param name="id"></param>
    public static void SelectNetworkAdapter(string id)
    {
      JalleRenConfiguration.Common.SetValue(AdapterGuidKey, id);
    }

    /// <summary>
    /// 获取当前使用的唯一网卡
    /// </summary>
    /// <returns></returns>
    public static NetworkAdapter GetDynamicNetwork()
    {
      try
      {
        // Returns null when no adapter passes the filters, since none is then Selected, and also
        // when listing throws, after logging.
        return GetDynamicNetworkList().Where(item => item.Selected).FirstOrDefault();
      }
      catch (Exception ex)
      {
        Log.Error("获取当前使用的唯一网卡错误，" + ex.Message, ex);
        return null;
      }
    }

    /// <summary>
    /// 获取当前使用的网卡集合
    /// </summary>
    /// <returns></returns>
    public static IEnumerable<NetworkAdapter> GetDynamicNetworkList()
    {
      // ToList runs the filter, with its SSID lookup, once per adapter, and CheckSelected marks
      // the same objects that are returned.
      var dynamicNetworks = GetNetworkList().Where(IsDynamic()).ToList();

      // 为动态网卡过滤出一个有效网卡
      CheckSelected(dynamicNetworks, new List<Func<NetworkAdapter, bool>>
      {
        // 注册表中者优先
        SelectByRegister,

        // 其次选择以太网
        SelectByEthernet,

        // 其他网卡
        SelectByNetwork,
      });
      return dynamicNetworks;
    }

    private static void CheckSelected(IEnumerable<NetworkAdapter> networks, List<Func<NetworkAdapter, bool>> selectList)
    {
      // Rules form the outer loop, so rule priority beats list order. With adapters [wireless W,
      // Ethernet E] and no saved GUID matching, the second rule picks E although W comes first.
      // Returning at the first match leaves at most one adapter Selected; an empty list selects
      // and saves nothing.
      foreach (var select in selectList)
      {
        foreach (var network in networks)
        {
          var result = select(network);
          if (result)
          {
            network.Selected = result;
            SelectNetworkAdapter(network.Id);
            return;
          }
        }
      }
    }

    /// <summary>
    /// 网卡集合（无过滤、全部）
    /// </summary>
    /// <returns></returns>
    public static List<NetworkAdapter> GetNetworkList()
    {
      List<NetworkAdapter> list = new List<NetworkAdapter>();
      foreach (var item in NetworkInterface.GetAllNetworkInterfaces())
      {
        list.Add(TransferNetworkAdapter(item));
      }

      return list;
    }

    private static NetworkAdapter TransferNetworkAdapter(NetworkInterface adapter)
    {
      var type = GetNetworkAdapterType(adapter);

      // 只保存IPV4地址
      var property = adapter.GetIPProperties().UnicastAddresses.Where(item => item.Address.AddressFamily == AddressFamily.InterNetwork).FirstOrDefault();

      return new NetworkAdapter
      {
        Id = adapter.Id,
        Name = adapter.Name,
        Description = adapter.Description,
        NetworkAdapterType = type,
        PhysicalAddress = adapter.GetPhysicalAddress().ToString(),
        OperationalStatus = adapter.OperationalStatus,
        IPV4 = property != null ? property.Address.ToString() : null,
      };
    }

    private static NetworkAdapterType GetNetworkAdapterType(NetworkInterface adapter)
    {
      NetworkAdapterType type = NetworkAdapterType.Unknown;
      // If the adapter has no Connection key at this path, the type stays Unknown and the adapter
      // is dropped from the dynamic list.
      string key = $@"SYSTEM\CurrentControlSet\Control\Network\{{4D36E972-E325-11CE-BFC1-08002BE10318}}\{adapter.Id}\Connection";
      using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key, false))
      {
        if (rk != null)
        {
          //无线网卡
          if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
          {
            type = NetworkAdapterType.Wireless;
            return type;
          }

          //媒体物理连接类型
          string pnpInstanceId = rk.GetValue("PnpInstanceID", "").ToString();
          if (pnpInstanceId.StartsWith("PCI"))
          {
            type = NetworkAdapterType.Ethernet;
            return type;
          }

          int mediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));
          if (mediaSubType == 1) //虚拟USB网卡
          {
            type = NetworkAdapterType.Virtual;
            return type;
          }
          else if (mediaSubType == 2) //无线网卡
          {
            type = NetworkAdapterType.Wireless;
            return type;
          }
          else if (pnpInstanceId.StartsWith("USB"))
          {
            type = NetworkAdapterType.Ethernet;
          }
        }
      }

      return type;
    }

    private static Func<NetworkAdapter, bool> IsDynamic()
    {
      // Besides filtering, the predicate sets SSID on wireless adapters that pass; excluded
      // adapters are never queried.
      return item =>
      {
        if (ExcludeNetworkAdapter(item))
        {
          return false;
        }

        if (IsWireless(item))
        {
          item.SSID = NetworkWifiHelper.GetCurrentConnectionSSID(item.Id);
        }

        return true;
      };
    }

    private static bool ExcludeNetworkAdapter(NetworkAdapter adapter)
    {
      // True drops the adapter: an Unknown or Virtual type, an empty physical or IPv4 address, or
      // any status other than Up.
      return IsUnknownOrVirtual(adapter.NetworkAdapterType) ||
             NoAddressOrActived(adapter);
    }

    private static bool IsWireless(NetworkAdapter adapter)
    {
      return adapter.NetworkAdapterType == NetworkAdapterType.Wireless;
    }

    private static bool IsUnknownOrVirtual(NetworkAdapterType type)
    {
      return type == NetworkAdapterType.Unknown || type == NetworkAdapterType.Virtual;
    }

    private static bool NoAddressOrActived(NetworkAdapter adapter)
    {
      return NoAddress(adapter) || NoActived(adapter);
    }

    private static bool NoAddress(NetworkAdapter adapter)
    {
      return string.IsNullOrEmpty(adapter.PhysicalAddress) || string.IsNullOrEmpty(adapter.IPV4);
    }

    private static bool NoActived(NetworkAdapter adapter)
    {
      return adapter.OperationalStatus != OperationalStatus.Up;
    }
  }
}
