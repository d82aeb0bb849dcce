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

namespace Extension.Talmevio.Extensions
{
    public abstract class LrsxExtensionBase<TDev> : ExtensionBase where TDev : ITalmevioDevice
    {
        private readonly byte _numberOfOutputs;

        static LrsxExtensionBase()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Talmevio;component/Views/ExtensionView.xaml");
        }

        protected LrsxExtensionBase(IBranding branding, ushort deviceType, byte numberOfOutputs, Version minimumApplicationVersion) : base(branding, minimumApplicationVersion)
        {
            DeviceInfo.DeviceType = deviceType;
            DeviceBrandingData.DeviceName = GetProductLine(branding.CurrentBranding);
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            _numberOfOutputs = numberOfOutputs;

            try
            {
                DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages[$"0x{deviceType:X4}_ApplicationName"];
            }
            catch (Exception e)
            {
                Logger.GetLogger().LogError("Failed to initialize LR/S extension. Reason: " + e.Message);
            }
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            return brandingMode == BrandingMode.Custom ? "6197" : "LR/S";
        }

        public override void InitializeSimulationMode()
        {
            SimulatedDevice = new SimulatedDevice(Branding, _numberOfOutputs, DeviceInfo.DeviceType, this);

            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 16);
        }

        public override void Load()
        {
            var viewModel = LifetimeScope.Resolve<TalmevioViewModel<TDev>>();
            ViewModel = viewModel;

            InitializeChannelsList(viewModel);
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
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
