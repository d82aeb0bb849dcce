using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public sealed class LanvazaA078 : LanvazaSimpleVersion
    {
        private const ushort LANVAZADeviceType = 0xA078;
        private const string LANVAZADeviceName = "LANVAZA/S 4.230.1.1";
        private const string LANVAZAJaegerDeviceName = "6196/43-102";

        public LanvazaA078(IBranding branding)
            : base(branding, 0x04, LANVAZADeviceName, LANVAZAJaegerDeviceName, LANVAZADeviceType, Visibility.Collapsed)
        {
        }
    }
}
