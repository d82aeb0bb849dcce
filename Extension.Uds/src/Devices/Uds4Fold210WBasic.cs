/*
 * Models a four-channel device under its own DeviceType code, reusing all UdsDeviceBase behaviour
 * unchanged.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds4Fold210WBasic : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A14;

		public Uds4Fold210WBasic(ICommunicationController communicationController)
			: base(4, communicationController)
		{
		}
	}
}
