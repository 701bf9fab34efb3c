/*
 * Plain data holder for one network adapter: id, names, type, physical address, operational
 * status, IPv4 address and wireless SSID, plus a computed DisplayName; only DisplayName has logic.
 */
using System.Net.NetworkInformation;

namespace Teaching.Core.Model.Network
{
    /// <summary>
    /// 网卡，网络设配器
    /// </summary>
    public class NetworkAdapter
    {
        public string Id { get; set; }
        /// <summary>
        /// 友好显示的适配器名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 适配器描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 网络适配器类型
        /// </summary>
        public NetworkAdapterType NetworkAdapterType { get; set; }

        /// <summary>
        /// 物理地址
        /// </summary>
        public string PhysicalAddress { get; set; }

        /// <summary>
        /// 网络在线状态
        /// </summary>
        public OperationalStatus OperationalStatus { get; set; }

        /// <summary>
        /// 网络广播端口服务是否启动过
        /// </summary>
        public bool Selected { get; set; } = false;
        public string IPV4 { get; set; }

        public string SSID { get; set; }

        /// <summary>
        /// Wired adapters give a fixed wired-network label followed by IPV4, wireless ones give
        /// SSID alone, which is null if never set, and any other type gives an empty string.
        /// </summary>
        public string DisplayName
        {
            get
            {
                switch (NetworkAdapterType)
                {
                    case NetworkAdapterType.Wired:
                        return $"有线网：{IPV4}";
                    case NetworkAdapterType.Wireless:
                        return SSID;
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
