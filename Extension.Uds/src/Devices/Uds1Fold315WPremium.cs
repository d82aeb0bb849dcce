/*
 * Models a one-channel device under its own DeviceType code and sets IsPremium, its only
 * difference from UdsDeviceBase.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds1Fold315WPremium : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A61;

		public Uds1Fold315WPremium(ICommunicationController communicationController)
			: base(1, communicationController)
		{
			IsPremium = true;
		}
	}
}
