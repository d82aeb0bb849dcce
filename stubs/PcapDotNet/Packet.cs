/*
 * Stand-in for Pcap.Net's Packet and its layer namespaces (PcapDotNet.Packets, .Ethernet, .IpV4):
 * one captured frame, its bytes and arrival time.
 */
using System;

namespace PcapDotNet.Packets
{
	public sealed class Packet
	{
		public Packet(byte[] data, DateTime timestamp)
		{
			Buffer = data;
			Timestamp = timestamp;
		}

		public byte[] Buffer { get; }

		public DateTime Timestamp { get; }
	}
}

namespace PcapDotNet.Packets.Ethernet
{
	// The capture code imports this namespace; the layer is not read here.
	public sealed class EthernetDatagram
	{
	}
}

namespace PcapDotNet.Packets.IpV4
{
	// The capture code imports this namespace; the layer is not read here.
	public sealed class IpV4Datagram
	{
	}
}
