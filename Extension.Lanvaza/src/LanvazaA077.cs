using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public sealed class LanvazaA077 : LanvazaSimpleVersion
    {
        private const ushort LANVAZADeviceType = 0xA077;
        private const string LANVAZADeviceName = "LANVAZA/S 2.230.1.1";
        private const string LANVAZAJaegerDeviceName = "6196/23-102";

        public LanvazaA077(IBranding branding)
            : base(branding, 0x02, LANVAZADeviceName, LANVAZAJaegerDeviceName, LANVAZADeviceType, Visibility.Collapsed)
        {
        }
    }
}
