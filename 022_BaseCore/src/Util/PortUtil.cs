using JalleRen.Core.Util;
using System.Net;
using System.Net.NetworkInformation;

namespace BaseCore.Util
{
    public class PortUtil
    {
        public static bool CheckPort(int port, PortType type = PortType.TCP)
        {
            bool isAvailable = false;
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipEndPoints = null;
            if (type == PortType.TCP)
            {
                ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();
            }
            else
            {
                ipEndPoints = ipGlobalProperties.GetActiveUdpListeners();
            }
            foreach (IPEndPoint endPoint in ipEndPoints)
            {
                if (endPoint.Port == port)
                {
                    isAvailable = true;
                    break;
                }
            }
            return isAvailable;
        }
    }
}
