/*
 * The one-output DGS/x gateway (device type 0xA09A).
 */
using System;
using Extension.Dgsx.Model;
using lanleLor.Base.Interfaces;

namespace Extension.Dgsx.Extensions
{
    public class Dgs16451Extension : DgsxExtensionBase<Dgs16451Device>
    {
        public const ushort Dgs16451DeviceType = 0xA09A;

        /// <summary>
        /// Passes one DALI output and a minimum application version of 1.0 to the base. The base
        /// constructor calls GetProductLine, so the override below runs before this constructor's
        /// body does.
        /// </summary>
        public Dgs16451Extension(IBranding branding)
            : base(branding, Dgs16451DeviceType, 1, new Version(1, 0))
        {
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            // The Com branding gets the same string that GetProductRange returns for it. Every
            // other branding gets the full type designation.
            return brandingMode == BrandingMode.Com ? "01542" : "DGS/1.64.1.1";
        }
    }
}
