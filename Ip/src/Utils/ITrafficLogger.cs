/*
 * Contract for packet capture logging: an on/off switch, a captured packet count, selectable
 * capture devices, an address filter, and Start and Stop calls taking a file name.
 */
using System.Collections.Generic;
using System.Net;
using PcapDotNet.Core;
using PcapDotNet.Packets.Ethernet;
using PcapDotNet.Packets.IpV4;

namespace lanleLor.Ip.Utils
{
	public interface ITrafficLogger
	{
		bool EnableLogging { get; set; }
		int NumberOfCapturedPackets { get; }
		IEnumerable<LivePacketDevice> CapturingDevices { get; }
		LivePacketDevice SelectedCapturingDevice { get; set; }
		void SetSourceAndTargetFilters(IEnumerable<IPAddress> updatedDevicesAddresses);
		void Start(string fileName);
		void Stop();
	}
}
