/*
 * Captures packets from the selected local adapter into a dump file on a background task. The
 * filter keeps UDP on ports 1900 and 19000 plus traffic to or from the given addresses.
 * SetSourceAndTargetFilters builds that filter and is meant to run before Start, which opens the
 * adapter and the dump file. Stop ends the receive loop and closes the file, and every captured
 * packet is written out and raises a count change.
 */
using lanleLor.Base.Logger;
using PcapDotNet.Core;
using PcapDotNet.Packets;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace lanleLor.Ip.Utils
{
	public class TrafficLogger : ITrafficLogger, System.ComponentModel.INotifyPropertyChanged
	{
		private PacketCommunicator _packetCommunicator;
		private PacketDumpFile _packetDumpFile;
		private bool _isRunning;
		/// <summary>
		/// The {0} slot takes the per-address clauses, which are OR-ed with the port clause.
		/// </summary>
		private const string FilterBase = "((udp and(src port 1900 or src port 19000 or dst port 1900 or dst port 19000)) or {0})";
		private string _filter;
		private int _numberOfCapturedPackets;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public TrafficLogger()
		{
			try
			{
				// Any failure here leaves an empty list, so construction never throws.
				CapturingDevices = LivePacketDevice.AllLocalMachine;
			}
			catch (Exception ex)
			{
				Logger.GetLogger().LogError(ex, "Failed to retrieve capturing devices");
				CapturingDevices = Enumerable.Empty<LivePacketDevice>();
			}
		}

		public int NumberOfCapturedPackets
		{
			get => _numberOfCapturedPackets;
			private set
			{
				_numberOfCapturedPackets = value;
				// Handlers run on the capture task's thread, because PacketHandler calls this.
				PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(NumberOfCapturedPackets)));
			}
		}

		public IEnumerable<LivePacketDevice> CapturingDevices { get; }
		public bool EnableLogging { get; set; }
		public LivePacketDevice SelectedCapturingDevice { get; set; }

		public void SetSourceAndTargetFilters(IEnumerable<IPAddress> updatedDevicesAddresses)
		{
			var aggregatedAddressFilter = string.Join(" or ",
				updatedDevicesAddresses.Select(addr => string.Format("(src {0} or dst {1})", addr, addr)));

			_filter = string.Format(FilterBase, aggregatedAddressFilter);
			Logger.GetLogger().LogInfo("Using filter " + _filter + " for debug pcap");
		}

		public void Start(string fileName)
		{
			try
			{
				// Both guards return without opening a communicator or dump file.
				if (!EnableLogging)
				{
					return;
				}

				if (SelectedCapturingDevice == null)
				{
					return;
				}

				if (_packetCommunicator != null)
				{
					Stop();
				}

				NumberOfCapturedPackets = 0;

				// Snapshot length 65535 keeps whole packets, and the read timeout is 3600000 ms.
				_packetCommunicator =
					SelectedCapturingDevice.Open(65535, PacketDeviceOpenAttributes.Promiscuous, 3600000);
				_packetCommunicator.SetFilter(_filter);

				_packetDumpFile = _packetCommunicator.OpenDump(fileName);

				var communicator = _packetCommunicator;
				_isRunning = true;
				var task = new Task(() =>
				{
					while (_isRunning && communicator == _packetCommunicator)
					{
						// Hands each packet to PacketHandler until Break is called or the count is
						// reached.
						var result = communicator.ReceivePackets(int.MaxValue, PacketHandler);
						Logger.GetLogger()
							.LogInfo($"Receive result from packet communicator: {result}");
					}
					communicator.Dispose();
					Logger.GetLogger().LogInfo("Finished capturing task");
				});
				task.Start();
			}
			catch (Exception ex)
			{
				Logger.GetLogger().LogError(ex, "Failed to start capturing");
				_packetCommunicator?.Dispose();
				_packetCommunicator = null;
			}
		}

		public void Stop()
		{
			_isRunning = false;
			// Break comes before the dump file is flushed and disposed, to stop delivery to
			// PacketHandler.
			_packetCommunicator?.Break();
			_packetCommunicator = null;
			_packetDumpFile?.Flush();
			_packetDumpFile?.Dispose();
			_packetDumpFile = null;
		}

		private void PacketHandler(Packet packet)
		{
			_packetDumpFile.Dump(packet);
			NumberOfCapturedPackets++;
		}
	}
}
