/*
 * Stand-in for Pcap.Net's PacketDumpFile (PcapDotNet.Core): the capture file packets are written to.
 * It is opened only through a PacketCommunicator, which only a real adapter provides.
 */
using System;
using PcapDotNet.Packets;

namespace PcapDotNet.Core
{
	public abstract class PacketDumpFile : IDisposable
	{
		public abstract void Dump(Packet packet);

		public abstract void Flush();

		public abstract void Dispose();
	}
}
