/*
 * Two sealed extensions bind the LR/S base to the two- and four-output devices. Each supplies its
 * device type, its output count, a minimum application version of 1.1 and its product line name.
 */
using Extension.Talmevio.Devices;
using lanleLor.Base.Interfaces;
using System;

namespace Extension.Talmevio.Extensions
{
    public sealed class Talmevio2Extension : LrsxExtensionBase<Talmevio2Device>
    {
        private const int NumberOfOutputs = 2;
        private const ushort Talmevio2DeviceType = 41033;

        public Talmevio2Extension(IBranding branding) : base(branding, Talmevio2DeviceType, NumberOfOutputs, new Version("1.1"))
        {
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            // Under custom branding the two-output line is 6197/70, whereas the four-output class
            // below returns one name for every branding mode.
            return brandingMode == BrandingMode.Custom ? "6197/70" : "LR/S2.16.1";
        }
    }

    public sealed class Talmevio4Extension : LrsxExtensionBase<Talmevio4Device>
    {
        private const int NumberOfOutputs = 4;
        private const ushort Talmevio4DeviceType = 41040;

        public Talmevio4Extension(IBranding branding) : base(branding, Talmevio4DeviceType, NumberOfOutputs, new Version("1.1"))
        {
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            return "LR/S4.16.1";
        }
    }
}
