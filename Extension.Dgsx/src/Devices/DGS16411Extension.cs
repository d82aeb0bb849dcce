/*
 * Defines the one-output gateway model on top of the shared base. The constructor passes its
 * device type, channel count and simulation resource, sets the output count and adjusts the
 * branding names, and device info loading goes to the base routine with one output.
 */
using lanleLor.Base;
using lanleLor.Base.Devices;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Serialization.Infrastructure.Converters;
using lanleLor.Talmevio;
using Microsoft.Win32;

namespace Extension.Dgsx.Devices
{
    public class DGS16411Extension : DGSX6411ExtensionBase
    {
        public const ushort Dgs16411DeviceType = 0xa09a;
        public DGS16411Extension(IBranding branding)
            : base(branding, Dgs16411DeviceType, 0x08, simulatedDeviceResourceName: "Extension.Dgsx.Devices.DGS16411.sim")
        {
            NumberOfDaliOutputs = 1;

            if (branding.CurrentBranding == BrandingMode.Com)
            {
                DeviceBrandingData.ProductRangeName = "01542";
                DeviceBrandingData.DeviceName = "01542";
                DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            }

            // Runs after the Com override, so under that branding the product range is derived
            // from the replaced names.
            DeviceBrandingData.ProductRange = GetProductRange(DeviceBrandingData.ProductRangeName,
                                        DeviceBrandingData.DeviceName,
                                        DeviceBrandingData.ApplicationName);
        }

        protected override void LoadDeviceInfo(bool hasLightController, bool hasDali)
        {
            LoadDeviceInfo(hasLightController, hasDali, 1);
        }
    }
}
