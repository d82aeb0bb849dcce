using System;
using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public sealed class LanvazaA065 : LanvazaSimpleVersion
    {
        private const UInt16 LANVAZADeviceType = 0xA065;
        private const string LANVAZADeviceName = "LANVAZA/S 2.230.2.1";
        private const string LANVAZAJaegerDeviceName = "6196/20-102";

        public LanvazaA065(IBranding branding)
            : base(branding, 0x02, "LANVAZA/S 2.230.2.1", "6196/20-102", LANVAZADeviceType, Visibility.Visible)
        {
        }
    }
}
