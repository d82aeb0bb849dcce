using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public sealed class LanvazaA067 : LanvazaSimpleVersion
    {
        private const ushort LANVAZADeviceType = 0xA067;
        private const string LANVAZADeviceName = "LANVAZA/S 8.230.2.1";
        private const string LANVAZAJaegerDeviceName = "6196/80-102";

        public LanvazaA067(IBranding branding)
            : base(branding, 0x08, LANVAZADeviceName, LANVAZAJaegerDeviceName, LANVAZADeviceType, Visibility.Visible)
        {
        }
    }
}
