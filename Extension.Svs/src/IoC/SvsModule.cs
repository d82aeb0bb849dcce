/*
 * Registers the device once per lifetime scope, so all view models resolved in one scope share the
 * same device, and registers its extension view model.
 */
using Autofac;
using lanleLor.Svs.Device;
using lanleLor.Svs.ViewModels;

namespace lanleLor.Svs.IoC
{
    public class SvsModule<TDev> : Module where TDev : ISvsDevice
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<TDev>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<SvsExtensionViewModel<TDev>>();
        }
    }
}
