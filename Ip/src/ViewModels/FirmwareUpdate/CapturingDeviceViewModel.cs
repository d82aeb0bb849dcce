/*
 * Wraps a live capture device with a display string built from its addresses and description.
 */
using System.Linq;
using PcapDotNet.Core;

namespace lanleLor.Ip.ViewModels.FirmwareUpdate
{
	public class CapturingDeviceViewModel
	{
		public LivePacketDevice CapturingDevice { get; }

		public string UserFriendlyDescription { get; }

		public CapturingDeviceViewModel(LivePacketDevice livePacketDevice)
		{
			CapturingDevice = livePacketDevice;
			// A device with addresses A and B and description D reads as a leading space, then
			// A,B, then D in parentheses.
			UserFriendlyDescription = " " + string.Join(",", livePacketDevice.Addresses.Select(a => a.Address)) + 
				" (" + livePacketDevice.Description + ")";
		}
	}
}
