using System.Net;

namespace ValnoLio.Frameworks.Commons.Utility
{
    public static class NetHelper
    {
        /// <summary>
        /// Whether an IPv4 address lies in a network given by an address whose 255 or 0 octets are
        /// the open part (e.g. 192.168.1.255); a network that is not an address holds nothing.
        /// </summary>
        public static bool CheckSpecailNetScope(string ip, string net)
        {
            IPAddress address, network;
            if (!IPAddress.TryParse(ip, out address) || !IPAddress.TryParse(net, out network))
            {
                return false;
            }
            byte[] a = address.GetAddressBytes(), n = network.GetAddressBytes();
            if (a.Length != n.Length)
            {
                return false;
            }
            for (int i = 0; i < n.Length; i++)
            {
                if (n[i] != 255 && n[i] != 0 && n[i] != a[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The IP address of an IP end point as text; empty for any other end point.</summary>
        public static string GetAddressByIPEndPoint(EndPoint endPoint)
        {
            IPEndPoint ipEndPoint = endPoint as IPEndPoint;
            return ipEndPoint == null ? string.Empty : ipEndPoint.Address.ToString();
        }
    }
}
