/*
 * Models a one-channel device under its own DeviceType code, reusing all UdsDeviceBase behaviour
 * unchanged.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds1Fold1240WBasic : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A11;

		public Uds1Fold1240WBasic(ICommunicationController communicationController)
			: base(1, communicationController)
		{
		}
	}
}
