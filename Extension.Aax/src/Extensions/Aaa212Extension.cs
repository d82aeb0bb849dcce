/*
 * Ties the AA/A 2.1.2 device (type 41125, version 1.0) to Aaa212Device. In simulation mode it
 * builds a two-channel simulated device, and it reports the product range and product line for
 * each branding mode.
 */
using System;
using lanleLor.Aax.Devices;
using lanleLor.Base.Interfaces;

namespace lanleLor.Aax.Extensions
{
    //Device 41125 AA/A 2.1.2
    public class Aaa212Extension : AaxExtension<Aaa212Device>
    {
        public const ushort DeviceType = 41125;
        public const string DeviceName = "AA/A 2.1.2";

        public Aaa212Extension(IBranding branding) : base(branding, DeviceType, DeviceName, new System.Version("1.0"), "AaaApplicationName")
        {
        }

        public override void InitializeSimulationMode()
        {
            // Passes 2 as the channel count, matching the (false, 2) descriptor in Aaa212Device;
            // the name comes from DeviceBrandingData, not the DeviceName constant.
            SimulatedDevice = SimulatedDeviceCreator.Create(Branding, 2, DeviceType, DeviceBrandingData.DeviceName, this);

            RegisterSimulatedApplicationProperty(DeviceType, 16);
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            // Only DRAVEVIO branding gets numeric codes; any other mode falls back to the AA/A
            // range and the DeviceName constant.
            if (brandingMode == BrandingMode.DRAVEVIO)
            {
                return "6192";
            }

            return "AA/A";
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            if (brandingMode == BrandingMode.DRAVEVIO)
            {
                return "6192/20";
            }

            return DeviceName;
        }
    }
}
