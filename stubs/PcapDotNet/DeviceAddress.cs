/*
 * Stand-in for Pcap.Net's DeviceAddress (PcapDotNet.Core): one address of a capture adapter.
 */
namespace PcapDotNet.Core
{
	public sealed class DeviceAddress
	{
		public DeviceAddress(string address)
		{
			Address = address;
		}

		public string Address { get; }
	}
}
