namespace lanleLor.AnalogDevice.IoC
{
    using Autofac;

    using lanleLor.AnalogDevice.Interfaces;
    using lanleLor.AnalogDevice.Services;
    using lanleLor.Base;

    public abstract class AnalogDeviceModuleBase<T> : Module where T : IAnalogDeviceDescriptor, new()
    {
        protected readonly DeviceInfo DeviceInfo;

        protected AnalogDeviceModuleBase(DeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<ConversionService>().As<IConversionService>().InstancePerLifetimeScope();
            builder.RegisterType<AnalogDeviceValueSetter<T>>().As<IAnalogDeviceValueSetter>().InstancePerLifetimeScope();
            builder.RegisterType<T>().InstancePerLifetimeScope();
        }
    }
}
