/*
 * Models a six-channel device under its own DeviceType code; all request and status handling comes
 * from UdsDeviceBase.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds6Fold315WBasic : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A26;

		public Uds6Fold315WBasic(ICommunicationController communicationController)
			: base(6, communicationController)
		{
		}
	}
}
