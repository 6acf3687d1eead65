using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace EVDEFEN.Commons.Core.NetworkControl
{
    /// <summary>
    /// Network helpers used through Core.Instance.Network: ping, the machine's own address,
    /// address checks and name lookup.
    /// </summary>
    public class Network
    {
        private const int PingTimeout = 1000;

        /// <summary>
        /// True when the address answers an ICMP echo; tries twice before giving up.
        /// </summary>
        public bool DoPing(string ip)
        {
            if (string.IsNullOrWhiteSpace(ip))
                return false;
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    using (Ping ping = new Ping())
                    {
                        if (ping.Send(ip.Trim(), PingTimeout).Status == IPStatus.Success)
                            return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// The IPv4 address of the first working network interface that is not the loopback,
        /// or 127.0.0.1 when the machine has none.
        /// </summary>
        public string GetLocalIP()
        {
            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        continue;
                    foreach (UnicastIPAddressInformation address in ni.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address.Address))
                            return address.Address.ToString();
                    }
                }
                IPAddress found = Dns.GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                if (found != null)
                    return found.ToString();
            }
            catch
            {
            }
            return "127.0.0.1";
        }

        /// <summary>
        /// True for a dotted IPv4 address of four numbers from 0 to 255.
        /// </summary>
        public bool IPIsValid(string ip)
        {
            if (string.IsNullOrWhiteSpace(ip))
                return false;
            string[] parts = ip.Trim().Split('.');
            if (parts.Length != 4)
                return false;
            foreach (string part in parts)
            {
                int value;
                if (!int.TryParse(part, out value) || value < 0 || value > 255)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The first IPv4 address a host name resolves to, or an empty string.
        /// </summary>
        public string GetIpAddress(string host)
        {
            try
            {
                IPAddress found = Dns.GetHostAddresses(host).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return found == null ? string.Empty : found.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
