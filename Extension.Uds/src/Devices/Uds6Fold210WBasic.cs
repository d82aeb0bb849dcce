/*
 * Models a six-channel device under its own DeviceType code, reusing all UdsDeviceBase behaviour
 * unchanged.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds6Fold210WBasic : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A16;

		public Uds6Fold210WBasic(ICommunicationController communicationController)
			: base(6, communicationController)
		{
		}
	}
}
