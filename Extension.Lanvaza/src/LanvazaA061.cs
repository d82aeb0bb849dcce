using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public sealed class LanvazaA061 : LanvazaExtensionBase
    {
        private const ushort LANVAZADeviceType = 0xA061;
        private const string LANVAZADeviceName = "LANVAZA/S 4.230.5.1";
        private const string LANVAZAJaegerDeviceName = "6196/42-102";

        public LanvazaA061(IBranding branding)
            : base(0x04, branding)
        {
            DeviceBrandingData.DeviceName = LANVAZADeviceName;
            DeviceBrandingData.JaegerDeviceName = LANVAZAJaegerDeviceName;
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            DeviceInfo.DeviceType = LANVAZADeviceType;

            TriggerMode = TriggerMode.TravelDetection;
        }

        /// <summary>
        /// Loads the embedded simulation definition, then initialises it with the device info and
        /// branding that the constructor has already filled in.
        /// </summary>
        public override void OnCreate()
        {
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Lanvaza.LANVAZA.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding, this);
        }
    }
}
