/*
 * Defines the 2-channel gateway variant in the same way as the 4-channel one. The difference is
 * that it passes an empty string where the other variants give a simulation resource name.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio.Comparers;
using Extension.DALI.Localization;

namespace lanleLor.Talmevio.Devices.TALMEVIO2
{
	public sealed class Talmevio2Extension : TalmevioExtensionBase
	{
		private const int NumberOfChannels = 2;
        private const ushort TALMEVIO2DeviceType = 41033;
        public Talmevio2Extension(IBranding branding)
            : base(branding,TALMEVIO2DeviceType, NumberOfChannels,string.Empty)
		{
			DeviceBrandingData.ApplicationName = LocalizableStrings.Messages["0xA049_ApplicationName"] as string;
            DeviceBrandingData.ProductRange = GetTALMEVIOProductDescription("LR/S 2.16.1");
            DeviceBrandingData.JaegerProductRange = GetTALMEVIOProductDescription("6197/70");
		}
	}	
}
