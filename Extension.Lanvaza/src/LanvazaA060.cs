using System;
using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public sealed class LanvazaA060 : LanvazaExtensionBase
    {
        private const UInt16 LANVAZADeviceType = 0xA060;
        private const string LANVAZADeviceName = "LANVAZA/S 2.230.5.1";
        private const string LANVAZAJaegerDeviceName = "6196/22-102";

        /// <summary>
        /// Passes 0x02, which matches the 2 in the catalogue name.
        /// </summary>
        public LanvazaA060(IBranding branding)
            : base(0x02, branding)
        {
            DeviceBrandingData.DeviceName = LANVAZADeviceName;
            DeviceBrandingData.JaegerDeviceName = LANVAZAJaegerDeviceName;
            // Reads the branding name set just above, so it must come after that assignment.
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            DeviceInfo.DeviceType = LANVAZADeviceType;

            TriggerMode = TriggerMode.TravelDetection;
        }
    }
}
