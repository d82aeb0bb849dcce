/*
 * Registers the other device variant with its type code and application name, keeps the full
 * property set, and sets up its simulated device when created.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Svs.Devices
{
    public class Svs30640Extension : SvsExtensionBase
    {
        private const ushort Svs30640DeviceType = 0xA084;

        public Svs30640Extension(IBranding branding)
            : base(Svs30640DeviceType, branding)
        {
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages["Svs30640ApplicationName"];
            DeviceBrandingData.ProductRange =
                GetProductRange(DeviceBrandingData.ProductRangeName, DeviceBrandingData.DeviceName, DeviceBrandingData.ApplicationName);
        }

        public override void OnCreate()
        {
            // Loads the simulated device named by this resource string and initializes it with
            // this variant's device info and branding.
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Svs.Devices.Svs30640.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding);
        }
    }
}
