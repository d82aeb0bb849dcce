/*
 * Registers the conversion service, the device type and its extension view model, each as one
 * instance per lifetime scope, so everything resolved from the same scope shares one device
 * object.
 */
using Autofac;
using lanleLor.Aax.Interfaces;
using lanleLor.Aax.Model;
using lanleLor.Aax.ViewModels;

namespace lanleLor.Aax.IoC
{
    /// <summary>
    /// IoC module for the Aa/X controllers IoC registration.
    /// </summary>
    public class AaxModule<TDev> : Module where TDev : IAaxDevice
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<AaxConversionService>().As<IAaxConversionService>().InstancePerLifetimeScope();
            builder.RegisterType<TDev>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<AaxExtensionViewModel<TDev>>().AsSelf().InstancePerLifetimeScope();
        }
    }
}
