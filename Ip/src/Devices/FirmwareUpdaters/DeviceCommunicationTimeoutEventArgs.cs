/*
 * Event data carrying the updateable device whose communication timed out, set once at
 * construction.
 */
using System;
using lanleLor.Ip.IPRS30;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
	public class DeviceCommunicationTimeoutEventArgs : EventArgs
	{
		public IUpdateableDevice Device { get; private set; }

		public DeviceCommunicationTimeoutEventArgs(IUpdateableDevice device)
		{
			Device = device;
		}
	}
}
