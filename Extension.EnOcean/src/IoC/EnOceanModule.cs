/*
 * Autofac module of the gateway extension: one EgaDevice per lifetime scope serves as IEgaDevice,
 * so the extension's after-connect reads and the view model share it; the stateless renderer is
 * shared by all.
 */
using Autofac;
using lanleLor.EnOcean.Interfaces;
using lanleLor.EnOcean.Model;
using lanleLor.EnOcean.ViewModels;

namespace lanleLor.EnOcean.IoC
{
    public class EnOceanModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<SignalStrengthRenderer>().As<ISignalStrengthRenderer>().SingleInstance();
            builder.RegisterType<EgaDevice>().As<IEgaDevice>().InstancePerLifetimeScope();
            builder.RegisterType<EgaExtensionViewModel>().AsSelf().InstancePerLifetimeScope();
        }
    }
}
