/*
 * An Autofac module that registers the IP devices tab: a connection type and a supported-devices
 * container (one instance for both), with the view models it builds on. The tab's services come
 * from IpModule.
 */
using Autofac;
using lanleLor.Base.Interfaces;
using lanleLor.Ip.ViewModels;
using lanleLor.Ip.ViewModels.FirmwareUpdate;
using lanleLor.Ip.ViewModels.Unicast;

namespace lanleLor.Ip.IoC
{
    public class IpTabModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<IpDiscoveryViewModel>().As<IConnectionTypeViewModel>().As<ISupportedDevicesContainer>().SingleInstance();
            builder.RegisterType<IpDeviceViewModelFactory>().SingleInstance();
            builder.RegisterType<ConfigurationViewModelBuilder>().SingleInstance();
            builder.RegisterType<UnicastGroupViewModelsCollection>().SingleInstance();
            builder.RegisterType<TrafficLoggingViewModel>().AsSelf();

            base.Load(builder);
        }
    }
}
