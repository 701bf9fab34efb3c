/*
 * Finds the WLAN interface whose upper-case GUID in braces equals the given adapter Id. It returns
 * that interface's current connection profile name, or an empty string when no interface matches
 * or it is not connected.
 */
namespace JalleRen.Core.Helpers
{
  using System;
  using NativeWifi;
  using NativeWifi.Wlan;

  public class NetworkWifiHelper
  {
    public static string GetCurrentConnectionSSID(string id)
    {
      var client = new WlanClient();
      foreach (var wlanIface in client.Interfaces)
      {
        string guidString = wlanIface.InterfaceGuid.ToString().ToUpper();
        if (("{" + guidString + "}").Equals(id))
        {
          if (wlanIface.InterfaceState == WlanInterfaceState.Connected && wlanIface.CurrentConnection.isState == WlanInterfaceState.Connected)
          {
            return wlanIface.CurrentConnection.profileName;
          }
        }
      }

      return string.Empty;
    }
  }
}
