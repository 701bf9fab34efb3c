/*
 * Describes one network adapter with its addresses, status, a selection flag and, for wireless
 * adapters, an SSID. DisplayName picks the label shown for it.
 */
using System.Net.NetworkInformation;

namespace JalleRen.Core.Model.Network
{
    public class NetworkAdapter
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public NetworkAdapterType NetworkAdapterType { get; set; }
        public string PhysicalAddress { get; set; }
        public OperationalStatus OperationalStatus { get; set; }
        public bool Selected { get; set; }
        public string IPV4 { get; set; }
        public string SSID { get; set; }

        /// <summary>
        /// Ethernet shows a fixed wired-network label followed by IPV4, wireless shows the SSID,
        /// and any other type gives an empty string.
        /// </summary>
        public string DisplayName
        {
            get
            {
                switch (NetworkAdapterType)
                {
                    case NetworkAdapterType.Ethernet:
                        return "有线网：" + IPV4;
                    case NetworkAdapterType.Wireless:
                        return SSID;
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
