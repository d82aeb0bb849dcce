/*
 * Models a two-channel device under its own DeviceType code and sets IsPremium, its only
 * difference from UdsDeviceBase.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Devices
{
	public class Uds2Fold315WPremium : UdsDeviceBase
	{
		protected internal const ushort DeviceType = 0x4A62;

		public Uds2Fold315WPremium(ICommunicationController communicationController)
			: base(2, communicationController)
		{
			IsPremium = true;
		}
	}
}
