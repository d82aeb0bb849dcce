/*
 * Ties the AA/S 4.1.2 device (type 41126, version 1.0) to Aas412Device. In simulation mode it
 * builds a four-channel simulated device, and it reports the product range and product line for
 * each branding mode.
 */
using System;
using lanleLor.Aax.Devices;
using lanleLor.Base.Interfaces;

namespace lanleLor.Aax.Extensions
{
    //Device 41126 AA/S 4.1.2
    public class Aas412Extension : AaxExtension<Aas412Device>
    {
        public const ushort DeviceType = 41126;
        public const string DeviceName = "AA/S 4.1.2";

        public Aas412Extension(IBranding branding) : base(branding, DeviceType, DeviceName, new System.Version("1.0"), "AasApplicationName")
        {
        }

        public override void InitializeSimulationMode()
        {
            // Passes 4 as the channel count, matching the (true, 4) descriptor in Aas412Device;
            // the name comes from DeviceBrandingData, not the DeviceName constant.
            SimulatedDevice = SimulatedDeviceCreator.Create(Branding, 4, DeviceType, DeviceBrandingData.DeviceName, this);

            RegisterSimulatedApplicationProperty(DeviceType, 16);
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            // Only DRAVEVIO branding gets numeric codes; its range 6192 is shared with
            // Aaa212Extension, and the line differs only by its suffix.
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
                return "6192/40";
            }

            return DeviceName;
        }
    }
}
