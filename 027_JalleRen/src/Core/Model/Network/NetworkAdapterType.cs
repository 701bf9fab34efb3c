/*
 * Classifies network adapters as ethernet, wireless, virtual or unknown.
 */
namespace JalleRen.Core.Model.Network
{
    public enum NetworkAdapterType
    {
        Ethernet,
        Wireless,
        Virtual,

        Unknown
    }
}
