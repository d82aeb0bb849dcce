/*
 * Registers the weather station (WES/A sensor) with the program. Its model reads the shared data
 * the communication layer fills from the device description: the common analog-device properties
 * plus the weather station's own (Wzs.knxml). In simulation the embedded simulation data answers
 * those reads, and the bootloader link is the demo one. Load resolves the extension view model from
 * the lifetime scope and builds the channel list from its tabs.
 */
using Autofac;
using lanleLor.AnalogDevice;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using lanleLor.Wzs.IoC;
using lanleLor.Wzs.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Wzs
{
    public class WzsExtension : ExtensionBase
    {
        /// <summary>
        /// No file of the program names the weather station's device type; this number is used by
        /// no other extension.
        /// </summary>
        public const ushort DeviceType = 41117;
        public const string DeviceName = "WZ/S";

        private static bool _viewsAdded;

        public WzsExtension(IBranding branding)
            : base(branding, new System.Version(1, 0))
        {
            DeviceInfo.Append(new AnalogDeviceExtensionHelper().GetDeviceInfo());
            DeviceInfo.Append(DeviceInfoExtension.LoadDeviceInfo("lanleLor.Wzs.Wzs.knxml", typeof(WzsExtension)));
            DeviceInfo.DeviceType = DeviceType;
            DeviceInfo.DeviceName = DeviceName;
            DeviceInfo.NumberOfInputChannels = new Model.WzsDeviceDescriptor().NumberOfInputChannels;
            DeviceBrandingData.DeviceName = DeviceName;
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            return DeviceName;
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            return "WZ/S";
        }

        public override void InitializeSimulationMode()
        {
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Wzs.Simulation.Wzs.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding, this);
            base.InitializeSimulationMode();
        }

        public override Module GetModule()
        {
            return new WzsModule(DeviceInfo, this);
        }

        public override void Load()
        {
            if (!_viewsAdded)
            {
                ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Wzs;component/Views/WzsViews.xaml");
                _viewsAdded = true;
            }

            var extensionViewModel = LifetimeScope.Resolve<WzsExtensionViewModel>();
            ViewModel = extensionViewModel;
            InitializeChannelsList(extensionViewModel);
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            LifetimeScope?.Dispose();
        }
    }
}
