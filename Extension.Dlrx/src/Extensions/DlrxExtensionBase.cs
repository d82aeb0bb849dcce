using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Communication;
using Extension.DALI.Model;
using Microsoft.Practices.Prism.Events;
using Autofac;
using Extension.DALI.Interfaces;
using Extension.DALI.Utils;
using Extension.Dlrx.Interfaces;
using Extension.Dlrx.IoC;
using Extension.Dlrx.ViewModels;
using Extension.LightDevices.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Operations;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using Module = Autofac.Module;

namespace Extension.Dlrx.Extensions
{
    public abstract class DlrxExtensionBase<TDev> : ExtensionBase where TDev : IDlrxDevice
    {
        protected const byte NumberOfDaliOutputs = 1;

        /// <summary>
        /// The views of the DALI tabs (Extension.DALI) and of the light-controller pages (built with the LR/S plug-in).
        /// </summary>
        static DlrxExtensionBase()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.DALI;component/Views/Resources.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Talmevio;component/Views/ExtensionView.xaml");
        }

        protected DlrxExtensionBase(IBranding branding, ushort deviceType, System.Version minimumApplicationVersion) : base (branding, minimumApplicationVersion)
        {
            DeviceInfo.DeviceType = deviceType;
            DeviceBrandingData.DeviceName = GetProductLine(branding.CurrentBranding);
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
        }

        public override void InitializeSimulationMode()
        {
            SimulatedDevice = new SimulatedDevice(Branding, NumberOfDaliOutputs, DeviceInfo.DeviceType, this);

            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 0x10);

            SimulatedDeviceGenerator.GenerateSimulatedProperties(NumberOfDaliOutputs, SimulatedDevice);
            
            byte[] brightness = Enumerable.Repeat((byte)0, 8).ToArray();
            brightness[0] = 1;
            brightness[1] = 2;
            brightness[2] = 3;
            SimulatedDevice.RegisterSimulatedProperty(TalmevioPropertyForFunction.Brigntess.CreateReadOperationNameForAllChannels(0x10), brightness);

            // The light-controller reads of the other pages: every output dims without control function, all switched off, sensors dark.
            SimulatedDevice.RegisterSimulatedProperty(TalmevioPropertyForFunction.CurrentFunction.CreateReadOperationNameForAllChannels(0x10), new byte[8]);
            SimulatedDevice.RegisterSimulatedProperty(TalmevioPropertyForFunction.OutputSwitch.CreateReadOperationNameForAllChannels(0x10), new byte[8]);
            SimulatedDevice.RegisterSimulatedProperty(TalmevioPropertyForFunction.Sensor.CreateReadOperationNameForAllChannels(0x10), new byte[8]);

            // The DALI part's automatic addressing (property 220) is off and its monitoring parameters (219) are cleared.
            SimulatedDevice.RegisterSimulatedProperty(Command.ListenDistributeAutomaticAddressingCommand.ToString(), new byte[1]);
            SimulatedDevice.RegisterSimulatedProperty(Command.ListenDistributeDeviceMonitoringParametersCommand.ToString(), new byte[1]);

            // The names of the DALI groups, which the light-controller pages show as their outputs' names.
            for (byte output = 0; output < NumberOfDaliOutputs; output++)
            {
                for (byte group = 0; group < 16; group++)
                {
                    var name = new byte[40];
                    System.Text.Encoding.ASCII.GetBytes($"Group {group + 1}").CopyTo(name, 0);
                    SimulatedDevice.RegisterSimulatedProperty($"Ch{output}.ReadGroup.{group}.Name", name);
                }
            }
        }

        /// <summary>
        /// Returns an instance of a <see cref="Module"/> from Autofac containing the corresponding type registrations.
        /// </summary>
        /// <returns></returns>
        public override Module GetModule()
        {
            return new DlrxModule<TDev>();
        }

        /// <summary>
        /// Returns all the <see cref="IOperation"/> instances that need to be scheduled
        /// after the connection between the i-busTool and the device has been successfully established.
        /// </summary>
        /// <returns>An IEnumerable containing the assigned operations if any was provided or null otherwise.</returns>
        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            TDev device = LifetimeScope.Resolve<TDev>();

            device.DaliDevice.DeviceName = DeviceBrandingData.DeviceName;

            return device.TalmevioDevice.CreateOperationsToReadInitially().Select(op => new OperationRequest(op)).Concat(device.DaliDevice.GetOperationRequestsToBeExecutedAfterConnecting());
        }

        /// <summary>
        /// Loads and starts execution of the extension.
        /// </summary>
        public override void Load()
        {
            var viewModel = LifetimeScope.Resolve<DlrxExtensionViewModel<TDev>>();
            ViewModel = viewModel;

            InitializeChannelsList(viewModel);
        }

        /// <summary>
        /// Unloads the extension.
        /// </summary>
        /// <param name="eventAggregator"></param>
        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
        }
    }
}
