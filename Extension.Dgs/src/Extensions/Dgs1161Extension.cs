/*
 * Plugs the single-output device into the extension base, passing its output count, its device
 * type and a minimum application version of 1.3. It also supplies the localized application name
 * and a product line string for each of two brandings.
 */
using System;
using System.Reflection;
using Extension.Dgs.Devices;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Interfaces;

namespace Extension.Dgs.Extensions
{
    [Obfuscation]
    public class Dgs1161Extension : DgsExtensionBase<Dgs1161Device>
    {
        public const ushort Dgs1161DeviceType = 41047;

        public Dgs1161Extension(IBranding branding) : base(branding, Dgs1161Device.NumberOfOutputsConst, Dgs1161DeviceType, new Version(1, 3))
        {
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages["DGS1161_ApplicationName"];
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            switch (brandingMode)
            {
                case BrandingMode.DRAVEVIO:
                    return "DG/S 1.16.1";

                case BrandingMode.MELMENEX:
                    return "6197/44";
            }

            // Any branding other than the two listed gets an empty product line.
            return string.Empty;
        }
    }
}
