/*
 * Defines the 4-channel gateway variant. It passes its device type, channel count and simulation
 * resource name to the base class, then fills in the branding application name and two
 * product-range texts.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio.Comparers;
using Extension.DALI.Localization;

namespace lanleLor.Talmevio.Devices.TALMEVIO4
{
	public sealed class Talmevio4Extension : TalmevioExtensionBase
	{
		private const int NumberOfChannels = 4;
        private const ushort TALMEVIO4DeviceType = 41040;
		public Talmevio4Extension(IBranding branding):base(branding,TALMEVIO4DeviceType,NumberOfChannels,"lanleLor.Talmevio.Devices.TALMEVIO4.TALMEVIO4.sim")
		{
			DeviceBrandingData.ApplicationName = LocalizableStrings.Messages["0xA050_ApplicationName"] as string ;
            DeviceBrandingData.ProductRange = GetTALMEVIOProductDescription("LR/S 4.16.1");
            DeviceBrandingData.JaegerProductRange = GetTALMEVIOProductDescription("6197/70");
		}
	}	
}
