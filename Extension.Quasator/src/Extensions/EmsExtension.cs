/*
 * Describes the EM/S energy device to the host. The base class gets the device type code and
 * version 1.0, the constructor turns on Jaeger branding support and sets the localized application
 * name, and the two overrides choose product strings by branding mode.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.ViewModels;
using lanleLor.Quasator.Localization;

namespace lanleLor.Quasator.Extensions
{
    public sealed class EmsExtension : EnergyDeviceExtension<EmsDevice, EmsViewModel>
    {
        public const ushort DeviceType = 0xA07E;
        private const string DeviceName = "EM/S 3.16.1";
        private const string MelmenexDeviceName = "6198/19";

        public EmsExtension(IBranding branding)
            : base(branding, DeviceType, new System.Version("1.0"))
        {
            DeviceBrandingData.IsJaegerSupported = true;
            DeviceBrandingData.ApplicationName = LocalizableStrings.Messages["EmsApplicationName"];
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {

            // Only BrandingMode.Jaeger gets the numeric range; every other mode gets EM/S.
            return (brandingMode == BrandingMode.Jaeger) ? "6198" : "EM/S";
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {

            return (brandingMode == BrandingMode.Jaeger) ? MelmenexDeviceName : DeviceName;

                
        }
    }
}
