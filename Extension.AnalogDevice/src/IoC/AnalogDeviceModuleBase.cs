/*
 * Autofac module that wires the analog-device services into a container. It registers one
 * conversion service, one value setter and one descriptor instance of type T per lifetime scope.
 * It also registers three access modes and three operation factories as implementations of shared
 * interfaces.
 */
namespace lanleLor.AnalogDevice.IoC
{
    using Autofac;

    using lanleLor.AnalogDevice.Communication.AccessModes;
    using lanleLor.AnalogDevice.Communication.Factories;
    using lanleLor.AnalogDevice.Interfaces;
    using lanleLor.AnalogDevice.Services;
    using lanleLor.Base;
    using lanleLor.Base.Interfaces.Communication;

    public abstract class AnalogDeviceModuleBase<T> : Module where T : IAnalogDeviceDescriptor, new()
    {
        protected readonly DeviceInfo DeviceInfo;

        protected AnalogDeviceModuleBase(DeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        protected override void Load(ContainerBuilder builder)
        {
            // With InstancePerLifetimeScope, the value setter receives the same conversion service
            // and T descriptor as every other consumer in that scope, because its constructor
            // takes both.
            builder.RegisterType<ConversionService>().As<IConversionService>().InstancePerLifetimeScope();
            builder.RegisterType<AnalogDeviceValueSetter<T>>().As<IAnalogDeviceValueSetter>().InstancePerLifetimeScope();
            builder.RegisterType<T>().InstancePerLifetimeScope();

            // Handed to the program's access modes and operation factories when the extension is
            // initialized.
            builder.RegisterType<SetConfReadIdAccessMode>().As<IPropertiesAccessMode>();
            // These registrations set no lifetime, so Autofac creates a new instance on each
            // resolve. Several types registered As one interface are all returned when an
            // IEnumerable of that interface is resolved, and the last one wins when it is resolved
            // alone.
            builder.RegisterType<SetReadDataIdAccessMode>().As<IPropertiesAccessMode>();
            builder.RegisterType<IndirectReadAnalogInputAccessMode>().As<IPropertiesAccessMode>();
            builder.RegisterType<SetConfReadIdBasedOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<SetReadDataIdBasedOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<AnalogInputIndirectReadFactory>().As<IOperationFactory>();
        }
    }
}
