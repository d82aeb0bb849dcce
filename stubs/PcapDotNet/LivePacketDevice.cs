/*
 * Stand-in for Pcap.Net's LivePacketDevice (PcapDotNet.Core): the capture adapters of this machine.
 * No capture driver is present here, so the list of local devices is empty, and opening a device
 * that is not a real adapter fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PcapDotNet.Core
{
	public sealed class LivePacketDevice
	{
		private LivePacketDevice()
		{
		}

		public static ReadOnlyCollection<LivePacketDevice> AllLocalMachine
		{
			get { return new ReadOnlyCollection<LivePacketDevice>(new List<LivePacketDevice>()); }
		}

		public string Name { get; private set; }

		public string Description { get; private set; }

		public ReadOnlyCollection<DeviceAddress> Addresses { get; private set; }

		public PacketCommunicator Open(int snapshotLength, PacketDeviceOpenAttributes attributes, int readTimeout)
		{
			throw new InvalidOperationException("No packet capture driver is available on this machine.");
		}
	}
}
