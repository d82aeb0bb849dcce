/*
 * Extension for the 640 model. It passes device type 0xA084 and a minimum application version of
 * 1.0 to the base, and takes its application name from the localized resources. Unlike the 320
 * extension, it keeps the Only640 properties. Its simulation mode loads the same simulation
 * resource as the 320 extension.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Svs.Device;
using lanleLor.Svs.IoC;
using Module = Autofac.Module;

namespace lanleLor.Svs.Extensions
{
    public class Svs30640Extension : SvsExtensionBase<Svs30640Device>
    {
        public const ushort Svs30640DeviceType = 0xA084;
        public Svs30640Extension(IBranding branding) : base(Svs30640DeviceType, branding, new System.Version("1.0"))
        {
            DeviceBrandingData.ApplicationName = (string) LocalizableStrings.Messages["Svs30640ApplicationName"];
        }

        public override void InitializeSimulationMode()
        {
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Svs.Simulation.Svs.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding, this);
            RegisterSimulatedApplicationProperty(Svs30640DeviceType, 16);
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            return brandingMode == BrandingMode.Jaeger ? "6180/19" : "SV/S 30.640.5.1";
        }
    }
}
