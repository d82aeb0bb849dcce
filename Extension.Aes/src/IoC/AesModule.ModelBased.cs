/*
 * Autofac module that adds this device's services on top of the common analog device registrations
 * made by the base Load.
 */
using Autofac;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.IoC;
using lanleLor.AnalogDevice.Services;
using lanleLor.Aes.Model;
using lanleLor.Aes.ViewModels;
using lanleLor.Base;

namespace lanleLor.Aes.IoC
{
    public class AesModule : AnalogDeviceModuleBase<AesDeviceDescriptor>
    {
        public AesModule(DeviceInfo deviceInfo) : base(deviceInfo)
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<ThresholdValueSetter<AesDeviceDescriptor>>().As<IThresholdValueSetter>().InstancePerLifetimeScope();
            // A single model instance per lifetime scope serves both IAesModel and
            // IAnalogDeviceModel, so both interfaces resolve to the same object within a scope.
            builder.RegisterType<AesModel>().As<IAesModel>().As<IAnalogDeviceModel>().InstancePerLifetimeScope();
            builder.RegisterType<AesExtensionViewModel>().InstancePerLifetimeScope();
            // The scaling service is one instance shared across all scopes.
            builder.RegisterType<AesScalingService>().As<IAesScallingService>().SingleInstance();
        }

        protected override void RegisterAnalogDeviceInfoPropertiesGenerator(ContainerBuilder builder)
        {
            builder.RegisterType<AesDeviceInfoPropertiesGenerator>().As<AnalogDeviceInfoPropertiesGenerator<AesDeviceDescriptor>>();
        }
    }
}
