/*
 * Stand-in for Pcap.Net's PacketDeviceOpenAttributes (PcapDotNet.Core): how an adapter is opened.
 */
using System;

namespace PcapDotNet.Core
{
	[Flags]
	public enum PacketDeviceOpenAttributes
	{
		None = 0,
		Promiscuous = 1
	}
}
