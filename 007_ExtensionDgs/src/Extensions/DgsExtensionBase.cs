using System;
using Extension.Dgs.Devices;
using Extension.Dgs.IoC;
using Extension.Dgs.ViewModels;
using Extension.DALI.Interfaces;
using Extension.DALI.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using Autofac;
using Extension.DALI.Extension;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dgs.Extensions
{
    public abstract class DgsExtensionBase<TDev> : DaliExtensionBase<TDev> where  TDev : IDaliDevice 
    {
        private readonly byte _numberOfOutputs;

        protected DgsExtensionBase(IBranding branding, byte numberOfOutputs, ushort deviceType, Version minimumApplicationVersion) : base(branding, minimumApplicationVersion)
        {
            _numberOfOutputs = numberOfOutputs;
            DeviceInfo.DeviceType = deviceType;
            DeviceInfo.Properties = new DeviceInfoProperty[] { };
        }

        public override void InitializeSimulationMode()
        {
            SimulatedDevice = new SimulatedDevice(Branding,_numberOfOutputs,DeviceInfo.DeviceType, this);
            SimulatedDeviceGenerator.GenerateSimulatedProperties(_numberOfOutputs, SimulatedDevice);
            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 0x10);
            DeviceBrandingData.DeviceName = GetProductLine(Branding.CurrentBranding);
        }


        public override string GetProductRange(BrandingMode brandingMode)
        {
            if (brandingMode == BrandingMode.Style2)
            {
                return "6197";
            }

            return "DG/S";
        }

        public override Module GetModule()
        {
            return new DgsModule<TDev>();
        }

        public override void Load()
        {
            var dgsxExtensionViewModel = LifetimeScope.Resolve<DgsxExtensionViewModel<TDev>>();
            ViewModel = dgsxExtensionViewModel;
            InitializeChannelsList(dgsxExtensionViewModel);
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
        }

    }
}
