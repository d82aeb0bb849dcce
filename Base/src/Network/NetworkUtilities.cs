/*
 * Looks up the IPv4 addresses of the network interfaces that are up and the next TCP port that no
 * listener uses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace lanleLor.Base.Network
{
	public static class NetworkUtilities
	{
		public static List<NetworkAdapter> GetActiveIPAddresses()
		{
			return NetworkInterface.GetAllNetworkInterfaces()
				.Where(ni => ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.SelectMany(ni => ni.GetIPProperties().UnicastAddresses
					.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
					.Select(a => new NetworkAdapter { Name = ni.Name, IPAddress = a.Address.ToString() }))
				.ToList();
		}

		/// <summary>
		/// The given port when it is free, else the next one above it that is.
		/// </summary>
		public static int NextFreePort(int port)
		{
			var usedPorts = new HashSet<int>(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Select(e => e.Port));
			while (usedPorts.Contains(port))
			{
				port++;
			}

			return port;
		}
	}
}
