/*
 * Defines the two-output gateway model on the same shared base. It keeps the base's branding
 * names, derives the product range from them and loads device info with two outputs, and it counts
 * as released under every branding except Com.
 */
using lanleLor.Base;
using lanleLor.Base.Serialization.Infrastructure.Converters;
using lanleLor.Talmevio;
using Branding = lanleLor.Base.Interfaces.IBranding;
using  BrandingMode = lanleLor.Base.Interfaces.BrandingMode;


namespace Extension.Dgsx.Devices
{
    public class DGS26411Extension : DGSX6411ExtensionBase
    {
        /// <summary>
        /// Private here, unlike the public constant of the one-output model, so other code cannot
        /// refer to it by name.
        /// </summary>
        const ushort DGS26411DeviceType = 0xa09b;
        public DGS26411Extension(Branding branding)
            : base(branding, DGS26411DeviceType, 0x08, simulatedDeviceResourceName: "Extension.Dgsx.Devices.DGS26411.sim")
        {
            NumberOfDaliOutputs = 2;

            DeviceBrandingData.ProductRange = GetProductRange(DeviceBrandingData.ProductRangeName,
                                                              DeviceBrandingData.DeviceName,
                                                              DeviceBrandingData.ApplicationName);
        }
        protected override void LoadDeviceInfo(bool hasLightController, bool hasDali)
        {
            LoadDeviceInfo(hasLightController, hasDali, 2);
        }
        public override bool IsReleased
        {
            get
            {
                return (Branding.CurrentBranding != BrandingMode.Com);
            }
        }
    }
}
