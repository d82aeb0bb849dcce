/*
 * The plug-in for the VCS 4x1 controller. In simulation mode its simulated device answers the
 * configuration parts with a VCS 4x1 configuration and the monitoring reads with state values.
 */
using Extension.Hvac.Extensions;
using Extension.Vcs.Devices;
using Extension.Vcs.ViewModels;
using lanleLor.Base.Interfaces;

namespace Extension.Vcs.Extensions
{
    public class Vcs4x1Extension : XcsExtensionBase<Vcs4x1Device, Vcs4x1ViewModel>
    {
        public Vcs4x1Extension(IBranding branding)
            : base(branding, Vcs4x1Device.DeviceType, Vcs4x1Device.DeviceFamily, Vcs4x1Device.DeviceName, new System.Version("1.0"))
        {
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            return Vcs4x1Device.DeviceFamily;
        }

        public override void InitializeSimulationMode()
        {
            SimulatedDevice = SimulatedDeviceCreator.CreateSimulatedDevice(Vcs4x1Device.DeviceName, Branding, Vcs4x1Device.DeviceType, this);
            base.InitializeSimulationMode();
            SimulatedDeviceCreator.RegisterSimulatedProperties(SimulatedDevice, Vcs4x1SimulationData.CreateConfigurationBytes());
            Vcs4x1SimulationData.RegisterStateAnswers(SimulatedDevice);
        }
    }
}
