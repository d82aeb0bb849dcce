/*
 * Describes the four-channel light sensor: the base receives its type code, its channel count and
 * the name of its simulation file, and the constructor then fills the branding data with the
 * localized application name and both brands' product ranges.
 */
using Extension.DALI.Localization;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio;

namespace Extension.Talmevio.Devices
{
    /// <summary>
    /// Defines the Extension that contains all necessary data for using the LR/S 4 sensor.
    /// </summary>
    public sealed class Talmevio4Extension
        : TalmevioExtensionBase
    {
        private const int NumberOfChannels = 4;
        private const ushort TALMEVIO4DeviceType = 0xA050;

        /// <summary>
        /// Initializes an instance of the <see cref="Talmevio4Extension"/> type.
        /// </summary>
        /// <param name="branding">Reference the branding data of the tool.</param>
        public Talmevio4Extension(IBranding branding) :
            base(branding, TALMEVIO4DeviceType, NumberOfChannels, "Extension.Talmevio.Simulation.TALMEVIO4.sim")
        {
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages["0xA050_ApplicationName"];
            DeviceBrandingData.ProductRange = GetTALMEVIOProductDescription("LR/S 4.16.1");
            // This is the same second-brand range the two-channel sensor uses, so only the
            // first-brand range tells the two devices apart.
            DeviceBrandingData.JaegerProductRange = GetTALMEVIOProductDescription("6197/70");
        }
    }
}
