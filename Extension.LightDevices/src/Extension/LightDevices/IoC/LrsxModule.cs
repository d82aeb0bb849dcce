/*
 * Registers the device type and its TalmevioViewModel with Autofac as one instance per lifetime
 * scope, so resolves within a scope share the same device and view model.
 */
namespace Extension.LightDevices.IoC
{
    using Autofac;

    using Extension.LightDevices.Interfaces;
    using Extension.LightDevices.ViewModels;
 
    public class LrsxModule<TDev> : Module
        where TDev : ITalmevioDevice
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<TalmevioViewModel<TDev>>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<TDev>().AsSelf().InstancePerLifetimeScope();
        }
    }
}
