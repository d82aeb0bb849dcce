/*
 * Autofac registrations for one Dlrx extension, with T as the concrete device type. Every
 * registration is per lifetime scope, so within a scope the device, settings, refresh provider and
 * the three view models are single instances. As a result, all the view models wrap the same
 * device.
 */
using Extension.DALI.Communication;
using Extension.Dlrx.Interfaces;
using Extension.Dlrx.ViewModels;
using Autofac;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;

namespace Extension.Dlrx.IoC
{
    public class DlrxModule<T> : Module where T : IDlrxDevice
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            
            builder.RegisterType<T>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<LightDeviceSettings>().AsSelf().InstancePerLifetimeScope();
            builder.Register<PropertiesToBeRefreshedProvider>(c => new PropertiesToBeRefreshedProvider(true, false)).As<IPropertiesToBeRefreshedProvider>().InstancePerLifetimeScope();

            builder.RegisterType<DlrxGeneralTabViewModel<T>>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<DlrxDaliOutputsViewModel<T>>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<DlrxExtensionViewModel<T>>().AsSelf().InstancePerLifetimeScope();
        }
    }
}
