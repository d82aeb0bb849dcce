/*
 * Shared base for both device extensions, generic over the device type so that each extension gets
 * a module and a view model bound to its own device class. The constructor copies the branded
 * device name and the device type into DeviceInfo. Load resolves SvsExtensionViewModel<TDev> from
 * the lifetime scope; that type is registered by the SvsModule<TDev> which GetModule returns.
 */
using System;
using Autofac;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using lanleLor.Svs.Device;
using lanleLor.Svs.IoC;
using lanleLor.Svs.ViewModels;
using Microsoft.Practices.Prism.Events;
using Module = Autofac.Module;

namespace lanleLor.Svs.Extensions
{
    public abstract class SvsExtensionBase<TDev> : ExtensionBase where TDev : ISvsDevice
    {
        /// <summary>
        /// A static constructor of a generic class runs once per closed type, so the resource
        /// dictionary is added once for each device extension type that is used.
        /// </summary>
        static SvsExtensionBase()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Svs;component/Views/SvsResourceDictionary.xaml");
        }

        protected SvsExtensionBase(
            ushort deviceType,
            IBranding branding,
            System.Version minimumApplicationVersion)
            : base(branding, minimumApplicationVersion)
        {
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            DeviceInfo.DeviceType = deviceType;
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            return brandingMode == BrandingMode.Jaeger ? "6180" : "SV/S";
        }

        public override void Load()
        {
            ViewModel = LifetimeScope.Resolve<SvsExtensionViewModel<TDev>>();
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            // The null-conditional call lets unloading work even when Load never created a view
            // model.
            ViewModel?.Unload();
            ViewModel = null;
        }

        public override global::Autofac.Module GetModule()
        {
            return new SvsModule<TDev>();
        }
    }
}
