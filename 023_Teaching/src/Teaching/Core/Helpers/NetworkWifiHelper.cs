/*
 * Looks for the WLAN interface whose GUID, upper-cased and wrapped in braces, equals the given
 * adapter id and that is connected. It returns that interface's current connection profile name,
 * or an empty string when nothing matches.
 */
using NativeWifi;

namespace Teaching.Core.Helpers
{
    public class NetworkWifiHelper
    {
        public static string GetCurrentConnectionSSID(string id)
        {
            var wlanClient = new WlanClient();
            foreach (WlanClient.WlanInterface wlanIface in wlanClient.Interfaces)
            {
                string guid = wlanIface.InterfaceGuid.ToString().ToUpper();
                if (("{" + guid + "}").Equals(id) &&
                    wlanIface.InterfaceState == Wlan.WlanInterfaceState.Connected &&
                    wlanIface.CurrentConnection.isState == Wlan.WlanInterfaceState.Connected)
                {
                        return wlanIface.CurrentConnection.profileName;
                }
            }

            return string.Empty;
        }
    }
}
