/*
 * Registrations of a DGS/x extension's scope: the device, the DALI settings and refresh provider, and
 * the tabs of the extension view model.
 */
using Autofac;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using Extension.Dgsx.Interfaces;
using Extension.Dgsx.ViewModels;

namespace Extension.Dgsx.IoC
{
    /// <summary>
    /// Every registration is per lifetime scope. Within one extension's scope the device T and all
    /// the tab view models are single shared instances, and another extension's scope gets its own.
    /// </summary>
    public class DgsxModule<T> : Module where T : IDgsxDevice
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<T>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<LightDeviceSettings>().AsSelf().InstancePerLifetimeScope();
            // Registered through a lambda because the constructor takes two bool flags that
            // Autofac cannot resolve; each scope gets its own provider.
            builder.Register(c => new PropertiesToBeRefreshedProvider(true, false)).As<IPropertiesToBeRefreshedProvider>().InstancePerLifetimeScope();
            builder.RegisterType<DaliGeneralTabViewModel<T>>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<DaliOutputsViewModel<T>>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<DgsX6411OverviewContainerViewModel<T>>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<DgsX6411DeviceDetailsContainerViewModel<T>>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<EmergencyDevicesContainerViewModel<T>>().AsSelf().InstancePerLifetimeScope();
            // This is the root view model that DgsxExtensionBase.Load resolves.
            builder.RegisterType<DgsX6411ExtensionViewModel<T>>().AsSelf().InstancePerLifetimeScope();
        }
    }
}
