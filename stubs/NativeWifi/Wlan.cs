// Stand-in for the NativeWifi library's WLAN types (NativeWifi.Wlan), which is not served as a package.
namespace NativeWifi.Wlan
{
    public enum WlanInterfaceState
    {
        NotReady = 0,
        Connected = 1,
        AdHocNetworkFormed = 2,
        Disconnecting = 3,
        Disconnected = 4,
        Associating = 5,
        Discovering = 6,
        Authenticating = 7
    }

    public struct WlanConnectionAttributes
    {
        public WlanInterfaceState isState;
        public string profileName;
    }
}
