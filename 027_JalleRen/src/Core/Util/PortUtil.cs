/*
 * Checks whether a port has an active listener using the system's IP statistics. For a TCP port,
 * it also finds the owning process by running netstat and parsing its table.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;

namespace JalleRen.Core.Util
{
    public class PortUtil
    {
        /// <summary>
        /// True means some listener already holds the port, so the port is in use, not free. The
        /// UDP table is read only for a non-TCP type.
        /// </summary>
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

        /// <summary>
        /// The id of the process listening on the TCP port: 0 when none listens, null when its
        /// owner cannot be read (from the PID column of netstat -ano, as Windows prints it).
        /// </summary>
        public static int? GetProcessId(int port)
        {
            if (!CheckPort(port))
            {
                return 0;
            }
            try
            {
                var startInfo = new ProcessStartInfo("netstat", "-ano")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (var process = Process.Start(startInfo))
                {
                    // Standard output is read to the end before WaitForExit, so a full output pipe
                    // cannot block netstat while this thread waits.
                    var output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    // e.g. "  TCP    0.0.0.0:27888    0.0.0.0:0    LISTENING    1234"
                    foreach (var line in output.Split('\n'))
                    {
                        var columns = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                        // The ':' before the port keeps ":80" from matching ":8080", and IPv6 rows
                        // such as "[::]:27888" match too. Rows whose state column is not LISTENING
                        // are skipped, which can leave the result null.
                        if (columns.Length == 5 && columns[0] == "TCP" && columns[3] == "LISTENING"
                            && columns[1].EndsWith(":" + port) && int.TryParse(columns[4], out var processId))
                        {
                            return processId;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // no netstat here
            }
            // Reached when netstat cannot start or no row matches.
            return null;
        }
    }
}
