/*
 * Autofac module that registers, for one device type, the device, its settings, a refresh provider
 * and the general, outputs and extension view models, each shared within a lifetime scope.
 */
using Autofac;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using Extension.Dgs.ViewModels;

namespace Extension.Dgs.IoC
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class DgsModule<T> : Module where T : IDaliDevice
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // Because of the per-lifetime-scope registration, every view model resolved in one
            // scope gets the same device object.
            builder.RegisterType<T>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<LightDeviceSettings>().AsSelf().InstancePerLifetimeScope();
            builder.Register(c=> new PropertiesToBeRefreshedProvider(true, false)).As<IPropertiesToBeRefreshedProvider>().InstancePerLifetimeScope();
            builder.RegisterType<DaliGeneralTabViewModel<T>>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<DaliOutputsViewModel<T>>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<DgsxExtensionViewModel<T>>().AsSelf().InstancePerLifetimeScope();
        }
    }
}
