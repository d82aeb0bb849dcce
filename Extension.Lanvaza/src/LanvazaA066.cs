using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public sealed class LanvazaA066 : LanvazaSimpleVersion
    {
        private const ushort LANVAZADeviceType = 0xA066;
        private const string LANVAZADeviceName = "LANVAZA/S 4.230.2.1";
        private const string LANVAZAJaegerDeviceName = "6196/40-102";

        public LanvazaA066(IBranding branding)
            : base(branding, 0x04, LANVAZADeviceName, LANVAZAJaegerDeviceName, LANVAZADeviceType, Visibility.Visible)
        {
        }
    }
}
