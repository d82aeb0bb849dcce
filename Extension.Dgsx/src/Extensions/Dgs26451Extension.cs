/*
 * The two-output DGS/x gateway (device type 0xA09B); not released under the Com branding.
 */
using System;
using Extension.Dgsx.Model;
using lanleLor.Base.Interfaces;

namespace Extension.Dgsx.Extensions
{
    public class Dgs26451Extension : DgsxExtensionBase<Dgs26451Device>
    {
        public const ushort Dgs26451DeviceType = 0xA09B;

        /// <summary>
        /// Passes two outputs to the base, so the simulation creates and names ballasts and groups
        /// for both outputs.
        /// </summary>
        public Dgs26451Extension(IBranding branding)
            : base(branding, Dgs26451DeviceType, 2, new Version(1, 0))
        {
        }

        /// <summary>
        /// Com is the only branding that is excluded; every other mode returns true.
        /// </summary>
        public override bool IsSupportedInCurrentBranding(BrandingMode brandingMode) => brandingMode != BrandingMode.Com;

        public override string GetProductLine(BrandingMode brandingMode)
        {
            // The same text is returned for every branding, because Com never offers this device
            // (see above).
            return "DGS/2.64.1.1";
        }
    }
}
