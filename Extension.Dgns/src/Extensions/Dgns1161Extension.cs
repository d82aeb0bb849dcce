/*
 * Exports, through MEF, an extension that binds Dgns1161Device, passing 1, the device type and
 * version 1.0 to the base. The shared branding decides which product line name is reported.
 */
using System;
using System.ComponentModel.Composition;
using Extension.Dgns.Devices;
using Extension.Dgs.Extensions;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace Extension.Dgns.Extensions
{
    [Export(typeof(IExtension))]
    public class Dgns1161Extension : DgsExtensionBase<Dgns1161Device>
    {
        /// <summary>
        /// The same value is passed as a literal in the constructor, so the two must be kept equal.
        /// </summary>
        public const ushort Dgns1161DeviceType = 41078;

        public Dgns1161Extension([Import("Branding", RequiredCreationPolicy = CreationPolicy.Shared)] IBranding branding)
            : base(branding, 1, 41078, new Version("1.0"))
        {
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            switch (brandingMode)
            {
            // Only DRAVEVIO and VX branding return a product line name. Every other mode gets an
            // empty string.
            default:
                return string.Empty;
            case BrandingMode.DRAVEVIO:
            case BrandingMode.VX:
                return "DGN/S 1.16.1";
            }
        }
    }
}
