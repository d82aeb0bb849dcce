/*
 * Models a four-channel device under its own DeviceType code and sets IsPremium, its only
 * difference from UdsDeviceBase.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds4Fold315WPremium : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A64;

		public Uds4Fold315WPremium(ICommunicationController communicationController)
			: base(4, communicationController)
		{
			IsPremium = true;
		}
	}
}
