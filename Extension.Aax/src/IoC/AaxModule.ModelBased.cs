/*
 * Autofac module that adds the AA/X services to the analog device base registrations, each
 * registered as one instance per lifetime scope.
 */
namespace lanleLor.Aax.IoC
{
    using Aax.Model;
    using Communication;
    using AnalogDevice.IoC;
    using Interfaces;
    using Autofac;

    /// <summary>
    /// TExtVm is registered as itself and has no constraints, so any concrete class can serve as
    /// the extension view model.
    /// </summary>
    public class AaxModule<TDescr, TExtVm> : AnalogDeviceModuleBase<TDescr>
        where TDescr : AaxDeviceDescriptorBase, new()
    {
        public AaxModule(global::lanleLor.Base.DeviceInfo deviceInfo) : base(deviceInfo)
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            // Base registrations are loaded first, so any matching service registered below takes
            // precedence, since Autofac resolves the last registration by default.
            base.Load(builder);
            builder.RegisterType<AaxConversionService>().As<IAaxConversionService>().InstancePerLifetimeScope();
            // The model is registered as its concrete type, which is what the filter and value
            // setter request, so both share one model per scope. DeviceInfo is copied onto the
            // model when it is activated.
            builder.RegisterType<AaxModel<TDescr>>().AsSelf().OnActivating(arg => arg.Instance.DeviceInfo = DeviceInfo).InstancePerLifetimeScope();
            builder.RegisterType<AaxPropertiesNamesGenerator<TDescr>>().As<IAaxPropertiesNamesGenerator>().InstancePerLifetimeScope();
            builder.RegisterType<AaxDeviceInfoPropertiesGenerator<TDescr>>().As<IAaxDeviceInfoPropertiesGenerator>().InstancePerLifetimeScope();
            builder.RegisterType<AaxPropertiesFilter<TDescr>>().InstancePerLifetimeScope();
            builder.RegisterType<TExtVm>().InstancePerLifetimeScope();
            builder.RegisterType<AaxValueSetter<TDescr>>().As<IAaxValueSetter>().InstancePerLifetimeScope();
        }
    }
}
