/*
 * Reads the IP address out of an entry of a unicast table, which may carry a port ("a.b.c.d:port").
 */
using System.Net;

namespace lanleLor.Ip.Utils
{
    public static class IpAddressExtensions
    {
        public static IPAddress ExtractIpAddress(this string ipAddressWithPort)
        {
            var text = ipAddressWithPort.Trim();
            var colon = text.IndexOf(':');
            return IPAddress.Parse(colon >= 0 ? text.Substring(0, colon) : text);
        }
    }
}
