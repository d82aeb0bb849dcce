using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public sealed class LanvazaA079 : LanvazaSimpleVersion
    {
        private const ushort LANVAZADeviceType = 0xA079;
        private const string LANVAZADeviceName = "LANVAZA/S 8.230.1.1";
        private const string LANVAZAJaegerDeviceName = "6196/83-102";

        public LanvazaA079(IBranding branding)
            : base(branding, 0x08, LANVAZADeviceName, LANVAZAJaegerDeviceName, LANVAZADeviceType, Visibility.Collapsed)
        {
        }
    }
}
