/*
 * Autofac registrations for the extension, each one per lifetime scope. Every scope an extension
 * begins gets its own view models, builder and Device.
 */
using Autofac;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Quasator.Model;
using lanleLor.Quasator.ViewModels;

namespace lanleLor.Quasator.IoC
{
    public class QuasatorModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<QuasatorViewModel>().InstancePerLifetimeScope();
            builder.RegisterType<ResetingMetersViewModel>().InstancePerLifetimeScope();
            builder.RegisterType<ResetingMetersAndSwitchingViewModel>().InstancePerLifetimeScope();
            builder.RegisterType<EmsViewModel>().InstancePerLifetimeScope();
            // OperationBasedBuilder fills the IBuilder constructor parameter of Device, so both
            // share one instance per scope.
            builder.RegisterType<OperationBasedBuilder>().As<IBuilder>().InstancePerLifetimeScope();
            builder.RegisterType<Device>().As<IDevice>().InstancePerLifetimeScope();
        }
    }
}
