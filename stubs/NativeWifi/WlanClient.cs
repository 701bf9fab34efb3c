// Stand-in for the NativeWifi library (NativeWifi.WlanClient), which is not served as a package.
// Wi-Fi is a device: this machine has no wireless interface, so the client lists none.
using System;
using NativeWifi.Wlan;

namespace NativeWifi
{
    public class WlanClient
    {
        public WlanInterface[] Interfaces { get; } = new WlanInterface[0];

        public class WlanInterface
        {
            public Guid InterfaceGuid { get; set; }

            public WlanInterfaceState InterfaceState { get; set; }

            public WlanConnectionAttributes CurrentConnection { get; set; }
        }
    }
}
