/*
 * Describes the two-channel light sensor: the base receives its type code, its channel count and
 * an empty simulation path, and the constructor then fills the branding data with the localized
 * application name and both brands' product ranges.
 */
using Extension.DALI.Localization;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio;

namespace Extension.Talmevio.Devices
{
    /// <summary>
    /// Defines the Extension that contains all necessary data for using the LR/S 2 sensor.
    /// </summary>
    public sealed class Talmevio2Extension
        : TalmevioExtensionBase
    {
        private const int NumberOfChannels = 2;
        /// <summary>
        /// The application-name key below repeats this code in hex, so changing one means changing
        /// the other.
        /// </summary>
        private const ushort TALMEVIO2DeviceType = 0xA049;

        /// <summary>
        /// Initializes an instance of the <see cref="Talmevio2Extension"/> type.
        /// </summary>
        /// <param name="branding">Reference the branding data of the tool.</param>    
        public Talmevio2Extension(IBranding branding) :
            base(branding, TALMEVIO2DeviceType, NumberOfChannels, string.Empty)
        {
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages["0xA049_ApplicationName"];
            DeviceBrandingData.ProductRange = GetTALMEVIOProductDescription("LR/S 2.16.1");
            DeviceBrandingData.JaegerProductRange = GetTALMEVIOProductDescription("6197/70");
        }
    }
}
