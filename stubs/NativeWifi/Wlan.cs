// Stand-in for the NativeWifi library's WLAN types (NativeWifi.Wlan), which is not served as a package.
namespace NativeWifi.Wlan
{
    public enum WlanInterfaceState
    {
        Connected = 1
    }

    public struct WlanConnectionAttributes
    {
        public WlanInterfaceState isState;
        public string profileName;
    }
}
