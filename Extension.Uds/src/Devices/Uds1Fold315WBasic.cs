/*
 * Models a one-channel device under its own DeviceType code; all request and status handling comes
 * from UdsDeviceBase.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds1Fold315WBasic : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A21;

		public Uds1Fold315WBasic(ICommunicationController communicationController)
			: base(1, communicationController)
		{
		}
	}
}
