/*
 * Registers one gateway model by passing its fixed type code, the value 8 and an embedded
 * simulation resource to the shared base, then sets its localized application name.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.Operations;

using Extension.DALI.Localization;
using lanleLor.Talmevio;


namespace Extension.Dgs.Devices
{
    public class Dgs1161Extension : DaliExtensionBase
    {
        public const ushort Dgs1161DeviceType = 41047;

        public Dgs1161Extension(IBranding branding)
            : base(branding, Dgs1161DeviceType, 8, "Extension.Dgs.Simulation.DGS1161.sim")
        {
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages["DGS1161_ApplicationName"];
            // Must run after the name is set, because the product range is built from
            // ApplicationName.
            DeviceBrandingData.ProductRange = GetProductRange(DeviceBrandingData.ProductRangeName, DeviceBrandingData.DeviceName, DeviceBrandingData.ApplicationName);
        }
    }
}
