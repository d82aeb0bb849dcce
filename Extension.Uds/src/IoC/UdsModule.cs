/*
 * Registers the device type TDev and its extension view model in Autofac, one instance each per
 * lifetime scope, so a scope's view model receives that scope's device.
 */
using Autofac;
using Extension.Uds.Devices;
using Extension.Uds.ViewModels;

namespace Extension.Uds.IoC
{
    public class UdsModule<TDev> : Module where TDev : IUdsDevice
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<TDev>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<UdsExtensionViewModel<TDev>>().AsSelf().InstancePerLifetimeScope();
        }
    }
}
