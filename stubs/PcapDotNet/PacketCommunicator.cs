/*
 * Stand-in for Pcap.Net's PacketCommunicator (PcapDotNet.Core): an opened capture adapter. Only a
 * real adapter creates one, and none is present here (see LivePacketDevice), so it has no public
 * constructor; its members are the ones the capture code calls.
 */
using System;
using PcapDotNet.Packets;

namespace PcapDotNet.Core
{
	public delegate void HandlePacket(Packet packet);

	public enum PacketCommunicatorReceiveResult
	{
		Ok,
		Timeout,
		Eof,
		BreakLoop,
		None
	}

	public abstract class PacketCommunicator : IDisposable
	{
		public abstract void SetFilter(string filterValue);

		public abstract PacketDumpFile OpenDump(string fileName);

		public abstract PacketCommunicatorReceiveResult ReceivePackets(int count, HandlePacket callback);

		public abstract void Break();

		public abstract void Dispose();
	}
}
