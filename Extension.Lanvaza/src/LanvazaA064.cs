using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public sealed class LanvazaA064 : LanvazaExtensionBase
    {
        private const ushort LANVAZADeviceType = 0xA064;
        private const string LANVAZADeviceName = "LANVAZA/S 4.24.5.1";
        private const string LANVAZAJaegerDeviceName = "6196/41-102";

        public LanvazaA064(IBranding branding)
            : base(0x04, branding)
        {
            DeviceBrandingData.DeviceName = LANVAZADeviceName;
            DeviceBrandingData.JaegerDeviceName = LANVAZAJaegerDeviceName;
            // Reads the branding name assigned above, so these two lines must stay in this order.
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            DeviceInfo.DeviceType = LANVAZADeviceType;

            TriggerMode = TriggerMode.TravelDetection;
        }
    }
}
