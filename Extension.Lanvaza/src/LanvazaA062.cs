using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public sealed class LanvazaA062 : LanvazaExtensionBase
    {
        private const ushort LANVAZADeviceType = 0xA062;
        private const string LANVAZADeviceName = "LANVAZA/S 8.230.5.1";
        private const string LANVAZAJaegerDeviceName = "6196/82-102";

        public LanvazaA062(IBranding branding)
            : base(0x08, branding)
        {
            DeviceBrandingData.DeviceName = LANVAZADeviceName;
            DeviceBrandingData.JaegerDeviceName = LANVAZAJaegerDeviceName;
            // Copies the branding name just set into the device info, so the two stay the same.
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            DeviceInfo.DeviceType = LANVAZADeviceType;
            TriggerMode = TriggerMode.TravelDetection;
        }
    }
}
