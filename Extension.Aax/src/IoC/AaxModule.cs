/*
 * Registers the conversion service, the device type and its extension view model (AA/A's or
 * AA/S's own class), each as one instance per lifetime scope, so everything resolved from the same
 * scope shares one device object. The device gets the extension's DeviceInfo when it is created (it
 * tells AA/A from AA/S).
 */
using Autofac;
using lanleLor.Aax.Interfaces;
using lanleLor.Aax.Model;
using lanleLor.Aax.Devices;
using lanleLor.Aax.ViewModels;
using lanleLor.Base;

namespace lanleLor.Aax.IoC
{
    /// <summary>
    /// IoC module for the Aa/X controllers IoC registration.
    /// </summary>
    public class AaxModule<TDev> : Module where TDev : IAaxDevice
    {
        private readonly DeviceInfo _deviceInfo;

        public AaxModule(DeviceInfo deviceInfo)
        {
            _deviceInfo = deviceInfo;
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<AaxConversionService>().As<IAaxConversionService>().InstancePerLifetimeScope();
            builder.RegisterType<TDev>().AsSelf().OnActivating(arg => ((AaxDevice)(object)arg.Instance).DeviceInfo = _deviceInfo).InstancePerLifetimeScope();
            // Each device type's extension view model is its own class, which the view's template names.
            builder.RegisterType<AaaExtensionViewModel>().As<AaxExtensionViewModel<Aaa212Device>>().InstancePerLifetimeScope();
            builder.RegisterType<AasExtensionViewModel>().As<AaxExtensionViewModel<Aas412Device>>().InstancePerLifetimeScope();
        }
    }
}
