/*
 * Plugs the two-output device into the extension base with its own device type and a minimum
 * application version of 1.1. It also supplies the localized application name and a product line
 * string for each of two brandings.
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
    public class Dgs11Extension : DgsExtensionBase<Dgs11Device>
    {
        public const ushort Dgs11DeviceType = 40985;
        /// <summary>
        /// Must stay equal to the device's own output count, which is private and cannot be
        /// referenced from here.
        /// </summary>
        public const byte NumberOfOutputs = 2;

        public Dgs11Extension(IBranding branding)
            : base(branding, NumberOfOutputs, Dgs11DeviceType, new Version(1, 1))
        {
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages["DGS11_ApplicationName"];
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            switch (brandingMode)
            {
                case BrandingMode.DRAVEVIO:
                    return "DG/S 1.1";

                case BrandingMode.MELMENEX:
                    return "6197/41";
            }

            return string.Empty;
        }
    }
}
