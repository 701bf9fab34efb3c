/*
 * Lists the machine's network interfaces as NetworkAdapter models, keeps the usable ones and marks
 * one as selected, saving its Id in the common configuration. GetNetworkList wraps each system
 * interface and classifies it through its registry Connection key. GetDynamicNetworkList filters
 * that list with IsDynamic, then runs CheckSelected over it with three rules in priority order.
 * GetDynamicNetwork returns the first result flagged Selected, or null when none is flagged or the
 * lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Teaching.Core.Configuration;
using Teaching.Core.Model.Network;
using Teaching.Core.Util;

namespace Teaching.Core.Helpers
{
    public class NetworkAdapterHelper
    {
        private const string AdapterGuidKey = @"AdapterGUID";

        /// <summary>
        /// Matches the adapter whose Id equals the stored AdapterGUID; the configuration is read
        /// again on every call, and an unset value reads as the empty string.
        /// </summary>
        private static readonly Func<NetworkAdapter, bool> SelectByRegister = item => item.Id.Equals(JalleRenConfiguration.Common.GetStringValue(AdapterGuidKey,string.Empty));

        private static readonly Func<NetworkAdapter, bool> SelectByEthernet = item => item.NetworkAdapterType == NetworkAdapterType.Ethernet;

        /// <summary>
        /// This last-resort rule accepts any adapter, so a non-empty list always ends CheckSelected
        /// with one selection.
        /// </summary>
        private static readonly Func<NetworkAdapter, bool> SelectByNetwork = item => true;
        
        public static void SelectNetworkAdapter(string id)
        {
            JalleRenConfiguration.Common.SetValue(AdapterGuidKey, id);
        }

        public static NetworkAdapter GetDynamicNetwork()
        {
            try
            {
                // Exceptions from enumeration, registry or WLAN access are logged and turned into
                // a null result.
                return GetDynamicNetworkList().Where(item => item.Selected).FirstOrDefault();
            }
            catch (Exception e)
            {
                Log.Error($"获取当前使用的唯一网卡错误，{e.Message}", e);
                return null;
            }
        }

        public static IEnumerable<NetworkAdapter> GetDynamicNetworkList()
        {
            // Where is lazy, so the filter and its SSID lookups run each time the sequence is
            // enumerated, including inside CheckSelected.
            var result = GetNetworkList().Where(IsDynamic());
            CheckSelected(result, new List<Func<NetworkAdapter, bool>>() { SelectByRegister, SelectByEthernet, SelectByNetwork });
            return result;
        }

        /// <summary>
        /// Each rule is tried across all adapters before the next rule, so a lower rule is used
        /// only when no adapter matches an earlier one. The first hit is flagged, its Id is written
        /// back to the configuration, and the method stops. For example, with no stored GUID and
        /// adapters [Wi-Fi, Ethernet], the Ethernet rule selects the second adapter.
        /// </summary>
        private static void CheckSelected(IEnumerable<NetworkAdapter> networks, List<Func<NetworkAdapter, bool>> selectList)
        {
            foreach (var item in selectList)
            {
                foreach (var network in networks)
                {
                    var bResult = item.Invoke(network);
                    if (bResult)
                    {
                        network.Selected = bResult;
                        SelectNetworkAdapter(network.Id);
                        return;
                    }
                }
            }
        }

        public static List<NetworkAdapter> GetNetworkList()
        {
            var networkAdapters = new List<NetworkAdapter>();
            var nicArr = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            foreach (var adapter in nicArr)
            {
                var networkAdapter = TransferNetworkAdapter(adapter);
                networkAdapters.Add(networkAdapter);
            }

            return networkAdapters;
        }

        private static NetworkAdapter TransferNetworkAdapter(System.Net.NetworkInformation.NetworkInterface adapter)
        {
            var adapterType = GetNetworkAdapterType(adapter);
            var ipProperties = adapter.GetIPProperties();
            var unicastAddresses = ipProperties.UnicastAddresses;
            // Only the first IPv4 unicast address is kept; an interface with none gets a null IPV4
            // and is later dropped by NoAddress.
            var unicastAddressInformation = unicastAddresses.Where(item => item.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).FirstOrDefault();
            return new NetworkAdapter()
            {
                Id = adapter.Id,
                Name = adapter.Name,
                Description = adapter.Description,
                NetworkAdapterType = adapterType,
                PhysicalAddress = adapter.GetPhysicalAddress().ToString(),
                OperationalStatus = adapter.OperationalStatus,
                IPV4 = unicastAddressInformation?.Address.ToString(),
            };
        }

        private static NetworkAdapterType GetNetworkAdapterType(System.Net.NetworkInformation.NetworkInterface adapter)
        {
            NetworkAdapterType type = NetworkAdapterType.Unknown;
            // The adapter's Connection subkey is opened read-only; if it is absent, the type stays
            // Unknown and IsDynamic drops the adapter.
            string strRegistryKey = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + "\\Connection";
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(strRegistryKey, false))
            {
                if (regKey != null)
                {
                    // The checks run in this order and the first match wins: Wi-Fi interface type,
                    // a PnpInstanceID starting with PCI, MediaSubType 1 or 2, then a USB prefix.
                    // So a USB device with MediaSubType 2 is Wireless, while one with no subtype
                    // value is Ethernet.
                    if (adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211)
                    {
                        return NetworkAdapterType.Wireless;
                    }
                    string pnpInstanceId = regKey.GetValue("PnpInstanceID", "").ToString();
                    if (pnpInstanceId.StartsWith("PCI"))
                    {
                        return NetworkAdapterType.Ethernet;
                    }
                    int mediaSubType = Convert.ToInt32(regKey.GetValue("MediaSubType", 0));
                    if (mediaSubType == 1)
                    {
                        return NetworkAdapterType.Virtual;
                    }
                    if (mediaSubType == 2)
                    {
                        return NetworkAdapterType.Wireless;
                    }
                    if (pnpInstanceId.StartsWith("USB"))
                    {
                        type = NetworkAdapterType.Ethernet;
                    }
                }
            }
            return type;
        }

        private static Func<NetworkAdapter, bool> IsDynamic()
        {
            return item =>
            {
                // Returning false removes the adapter from the list; wireless adapters that pass
                // also get their SSID filled in as a side effect.
                if (ExcludeNetworkAdapter(item)) { return false; }

                if (IsWireless(item))
                {
                    item.SSID = NetworkWifiHelper.GetCurrentConnectionSSID(item.Id);
                }

                return true;
            };
        }

        /// <summary>
        /// To survive the filter, an adapter must have a known, non-virtual type, a non-empty
        /// physical address string, an IPv4 address and an Up status.
        /// </summary>
        private static bool ExcludeNetworkAdapter(NetworkAdapter adapter) => IsUnknownOrVirtual(adapter.NetworkAdapterType) || NoAddressOrActived(adapter);

        private static bool IsWireless(NetworkAdapter adapter) => adapter.NetworkAdapterType == NetworkAdapterType.Wireless;

        private static bool IsUnknownOrVirtual(NetworkAdapterType type) => type == NetworkAdapterType.Unknown || type == NetworkAdapterType.Virtual;

        private static bool NoAddressOrActived(NetworkAdapter adapter) => NoAddress(adapter) || NoActived(adapter);

        private static bool NoAddress(NetworkAdapter adapter) => string.IsNullOrEmpty(adapter.PhysicalAddress) || string.IsNullOrEmpty(adapter.IPV4);

        private static bool NoActived(NetworkAdapter adapter) => adapter.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up;
    }
}
