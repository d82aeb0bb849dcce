/*
 * Looks up this machine's network interfaces, e.g. the IPv4 address of the interface an IP
 * routing connection goes out on.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace lanleLor.Utils
{
    public class NetworkInterfaceUtils
    {
        /// <summary>
        /// Null when no interface has that id or the interface has no IPv4 address.
        /// </summary>
        public string FindIpAddressOfNetworkInterface(string networkInterfaceId)
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                                   .Where(networkInterface => networkInterface.Id == networkInterfaceId)
                                   .SelectMany(networkInterface => networkInterface.GetIPProperties().UnicastAddresses)
                                   .Where(address => address.Address.AddressFamily == AddressFamily.InterNetwork)
                                   .Select(address => address.Address.ToString())
                                   .FirstOrDefault();
        }
    }
}
