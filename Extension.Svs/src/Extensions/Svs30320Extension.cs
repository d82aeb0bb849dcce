/*
 * Extension for the 320 model. It passes device type 0xA085 and a minimum application version of
 * 1.0 to the base, and names the application from the localized resources. It also removes every
 * property grouped as Only640, so the values only the 640 model provides are not offered.
 */
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Svs.Device;
using lanleLor.Svs.IoC;
using Module = Autofac.Module;

namespace lanleLor.Svs.Extensions
{
    public class Svs30320Extension : SvsExtensionBase<Svs30320Device>
    {
        private const ushort Svs30320DeviceType = 0xA085;

        public Svs30320Extension(IBranding branding) : base(Svs30320DeviceType, branding, new System.Version("1.0"))
        {
            DeviceBrandingData.ApplicationName = (string) LocalizableStrings.Messages["Svs30320ApplicationName"];

            DeviceInfo.Properties = DeviceInfo.Properties.Where(i => i.Group != SvsConsts.Only640).ToArray();
        }

        public override void InitializeSimulationMode()
        {
            // Loads the same simulation resource that the 640 extension uses. It is initialized
            // before the simulated application property is registered.
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Svs.Simulation.Svs.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding, this);
            RegisterSimulatedApplicationProperty(Svs30320DeviceType, 16);
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            return brandingMode == BrandingMode.Jaeger ? "6180/18" : "SV/S 30.320.2.1";
        }
    }
}
