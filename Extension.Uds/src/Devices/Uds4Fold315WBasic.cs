/*
 * Models a four-channel device under its own DeviceType code; all request and status handling
 * comes from UdsDeviceBase.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds4Fold315WBasic : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A24;

		public Uds4Fold315WBasic(ICommunicationController communicationController)
			: base(4, communicationController)
		{
		}
	}
}
