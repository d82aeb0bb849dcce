/*
 * Models a six-channel device under its own DeviceType code and sets IsPremium, its only
 * difference from UdsDeviceBase.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds6Fold315WPremium : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A66;

		public Uds6Fold315WPremium(ICommunicationController communicationController)
			: base(6, communicationController)
		{
			IsPremium = true;
		}
	}
}
