/*
 * Registers the AE/S analog-input device with the analog-device framework. The constructor fills
 * the device type, name and channel count. OnCreate loads the simulated device from the embedded
 * simulation data. The overrides report the product names and build the Autofac module for
 * AesDevice. After connecting, the device is resolved from the lifetime scope and each of its
 * initial read operations is wrapped in a request. Load adds the views before the base resolves
 * the view model.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using lanleLor.Aes.IoC;
using lanleLor.Aes.Model;
using lanleLor.Aes.ViewModels;
using lanleLor.AnalogDevice;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.GUI.Utils;

namespace lanleLor.Aes
{
    public class AesExtension : AnalogDeviceExtensionBase<IAesDevice, AesExtensionViewModel, AesDeviceDescriptor>
    {
        /// <summary>
        /// No file of the program names the AE/S device type; this number is used by no other extension.
        /// </summary>
        public const ushort DeviceType = 41118;
        public const string DeviceName = "AE/S";

        private static bool _viewsAdded;

        public AesExtension(IBranding branding)
            : base(branding, new System.Version(1, 0))
        {
            DeviceInfo.DeviceType = DeviceType;
            DeviceInfo.DeviceName = DeviceName;
            DeviceInfo.NumberOfInputChannels = new AesDeviceDescriptor().NumberOfInputChannels;
            DeviceBrandingData.DeviceName = DeviceName;
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            return DeviceName;
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            return "AE/S";
        }

        public override void OnCreate()
        {
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Aes.Simulation.Aes.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding, this);
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var device = LifetimeScope.Resolve<IAesDevice>();
            return device.CreateOperationsToReadInitially().Select(op => new OperationRequest(op));
        }

        public override Module GetModule()
        {
            return new AesModule<AesDevice>(DeviceInfo);
        }

        public override void Load()
        {
            if (!_viewsAdded)
            {
                ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Aes;component/Views/AesViews.xaml");
                _viewsAdded = true;
            }

            base.Load();
        }
    }
}
