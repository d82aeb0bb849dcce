/*
 * Shared base for the LR/S extensions, generic over the device type it drives. The constructor
 * fills device info and branding data from the derived class's device type and product line, and
 * looks up a localized application name, logging instead of throwing if that fails. Load resolves
 * the view model from the lifetime scope and builds its channel list. After connecting, the device
 * resolved from that same scope supplies the initial read operations. Simulation mode creates a
 * simulated device and registers canned answers sized by the output count.
 */
using Autofac;
using Extension.LightDevices.IoC;
using Extension.LightDevices.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.GUI.Utils;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Logger;
using Extension.LightDevices.Interfaces;
using Extension.LightDevices.Model;

namespace Extension.Talmevio.Extensions
{
    public abstract class LrsxExtensionBase<TDev> : ExtensionBase where TDev : ITalmevioDevice
    {
        /// <summary>
        /// Output count, used only in simulation mode, where it sizes the simulated device and its
        /// per-output answers.
        /// </summary>
        private readonly byte _numberOfOutputs;

        static LrsxExtensionBase()
        {
            // A static constructor in a generic class runs once per closed type, so this
            // registration runs separately for each device type argument.
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Talmevio;component/Views/ExtensionView.xaml");
        }

        protected LrsxExtensionBase(IBranding branding, ushort deviceType, byte numberOfOutputs, Version minimumApplicationVersion) : base(branding, minimumApplicationVersion)
        {
            DeviceInfo.DeviceType = deviceType;
            // GetProductLine is virtual and is called from this base constructor, so the derived
            // override runs before the derived constructor body; the current overrides return only
            // constants.
            DeviceBrandingData.DeviceName = GetProductLine(branding.CurrentBranding);
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            _numberOfOutputs = numberOfOutputs;

            // A failed lookup is only logged, so ApplicationName is not set by this constructor
            // and the extension is still created.
            try
            {
                DeviceBrandingData.ApplicationName = GetApplicationName(deviceType);
            }
            catch (Exception e)
            {
                Logger.GetLogger().LogError("Failed to initialize LR/S extension. Reason: " + e.Message);
            }
        }

        /// <summary>
        /// The localized name of the device type's application; a dictionary that cannot be had
        /// fails here, inside the constructor's try.
        /// </summary>
        private static string GetApplicationName(ushort deviceType)
        {
            return (string)LocalizableStrings.Messages[$"0x{deviceType:X4}_ApplicationName"];
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            // This is the product range, not the product line: "6197" under custom branding,
            // otherwise "LR/S".
            return brandingMode == BrandingMode.Custom ? "6197" : "LR/S";
        }

        public override void InitializeSimulationMode()
        {
            // The simulated device must exist before the registrations below, since they all go
            // through it.
            SimulatedDevice = new SimulatedDevice(Branding, _numberOfOutputs, DeviceInfo.DeviceType, this);

            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 16);
            RegisterSimulatedLightControllerValues();
        }

        /// <summary>
        /// What the simulated controller answers to the reads of its device: every output runs the
        /// light control function, is switched on at 50 % and sees 40 % of light; each output has set
        /// point 60 %, daylight factor 50 % and calibration off, and its light control is active.
        /// </summary>
        private void RegisterSimulatedLightControllerValues()
        {
            // Builds one byte per output; with four outputs, ForAllOutputs(1) gives {1, 1, 1, 1},
            // matching the shape of the ChAll reads.
            byte[] ForAllOutputs(byte value) => Enumerable.Repeat(value, _numberOfOutputs).ToArray();

            SimulatedDevice.RegisterSimulatedProperty("Read.CurrentFunction.ChAll", ForAllOutputs((byte)ControlFunction.CntrlFunction));
            SimulatedDevice.RegisterSimulatedProperty("Read.OutputSwitch.ChAll", ForAllOutputs(1));
            SimulatedDevice.RegisterSimulatedProperty("Read.Brigntess.ChAll", ForAllOutputs(128));
            SimulatedDevice.RegisterSimulatedProperty("Read.Sensor.ChAll", ForAllOutputs(102));
            // Per-output keys are numbered from zero, so two outputs register Ch0 and Ch1.
            for (var output = 0; output < _numberOfOutputs; output++)
            {
                SimulatedDevice.RegisterSimulatedProperty($"Read.SetPoint.Ch{output}", new byte[] { 153, 0 });
                SimulatedDevice.RegisterSimulatedProperty($"Read.CurrentSetPoint.Ch{output}", new byte[] { 153, 2 });
                SimulatedDevice.RegisterSimulatedProperty($"Read.CurrentCalculatedSetPoint.Ch{output}", new byte[] { 140 });
                SimulatedDevice.RegisterSimulatedProperty($"Read.DayLightCompensationFactor.Ch{output}", new byte[] { 128 });
                SimulatedDevice.RegisterSimulatedProperty($"Read.LightCalibration.Ch{output}", new byte[] { 0 });
                SimulatedDevice.RegisterSimulatedProperty($"Read.LightControl.Ch{output}", new byte[] { 1 });
            }
        }

        public override void Load()
        {
            // The resolved view model is stored on the extension and then passed on to have its
            // channel list built.
            var viewModel = LifetimeScope.Resolve<TalmevioViewModel<TDev>>();
            ViewModel = viewModel;

            InitializeChannelsList(viewModel);
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            // Each call resolves the device from the lifetime scope and wraps each initial read
            // operation in an OperationRequest. The sequence is lazy, so the wrapping happens only
            // as it is enumerated.
            return LifetimeScope.Resolve<TDev>()
                                .CreateOperationsToReadInitially()
                                .Select(op => new OperationRequest(op));
        }

        public override Autofac.Module GetModule()
        {
            return new LrsxModule<TDev>();
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
        }
    }
}
