/*
 * Autofac module that registers the concrete device type TDev as itself and as IAesDevice, one per
 * lifetime scope, so the extension view model in that scope receives that same device. The
 * stateless scaling service is shared across the whole container.
 */
using Autofac;
using lanleLor.Aes.Model;
using lanleLor.Aes.ViewModels;
using lanleLor.AnalogDevice.IoC;
using lanleLor.Base;

namespace lanleLor.Aes.IoC
{
    public class AesModule<TDev> : AnalogDeviceModuleBase<AesDeviceDescriptor> where TDev : IAesDevice
    {
        public AesModule(DeviceInfo deviceInfo) : base(deviceInfo)
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<TDev>().AsSelf().As<IAesDevice>().InstancePerLifetimeScope();
            builder.RegisterType<AesExtensionViewModel>().InstancePerLifetimeScope();
            builder.RegisterType<AesScalingService>().As<IAesScallingService>().SingleInstance();
        }
    }
}
