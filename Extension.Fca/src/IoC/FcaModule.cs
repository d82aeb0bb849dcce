/*
 * Registers the fan-coil services in Autofac on top of the analog-device base registrations. Value
 * setters, decoder, controllers, device, view model, filter and names generator live once per
 * lifetime scope. The two operation factories are singletons sharing the IOperationFactory
 * interface. The device TDev serves IFcaDevice and the view model of its type; each device
 * receives its ApplicationVersion from the provider that FcaExtension supplies.
 */
using System;
using Autofac;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.Services;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Fca.Communication;
using lanleLor.Fca.Communication.Factories;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.Configuration;
using lanleLor.Fca.Model.Properties;
using lanleLor.Fca.ViewModels;

namespace lanleLor.Fca.IoC
{
  public class FcaModule<TDev> : lanleLor.AnalogDevice.IoC.AnalogDeviceModuleBase<FcaDeviceDescriptor> where TDev : IFcaDevice
  {
    private readonly Func<System.Version> _applicationVersionProvider;

    public FcaModule(DeviceInfo deviceInfo, Func<System.Version> applicationVersionProvider)
      : base(deviceInfo)
    {
      _applicationVersionProvider = applicationVersionProvider;
    }

    protected override void Load(ContainerBuilder builder)
    {
      // Base registrations come first; where a service is registered again below, Autofac resolves
      // the last registration.
      base.Load(builder);

      builder.RegisterType<ThresholdValueSetter<FcaDeviceDescriptor>>().As<lanleLor.AnalogDevice.IThresholdValueSetter>().InstancePerLifetimeScope();
      builder.RegisterType<FcaValveValueSetter>().As<IFcaValveValueSetter>().InstancePerLifetimeScope();
      builder.RegisterType<BinaryInputValueTypeDecoder>().As<IBinaryInputValueTypeDecoder>().InstancePerLifetimeScope();
      builder.RegisterType<FcaBinaryInputValueSetter>().As<IFcaBinaryInputValueSetter>().InstancePerLifetimeScope();

      builder.RegisterType<OutputController>().As<IOutputController>().InstancePerLifetimeScope();
      builder.RegisterType<FanController>().As<IFanController>().InstancePerLifetimeScope();

      // Both factories are exposed as IOperationFactory, so resolving a single one yields the
      // later registration while IEnumerable<IOperationFactory> yields both.
      builder.RegisterType<FanAccessOperationsFactory>().As<IOperationFactory>().SingleInstance();
      builder.RegisterType<OutputAccessOperationsFactory>().As<IOperationFactory>().SingleInstance();

      builder.RegisterType<TDev>().AsSelf().As<IFcaDevice>().OnActivated(
        (ae) =>
          {
            // The provider is invoked on every activation, which means once per lifetime scope; a
            // bad version string yields 0.1 instead of an exception.
            ae.Instance.ApplicationVersion = this._applicationVersionProvider();
          }).InstancePerLifetimeScope();

      builder.RegisterType<FcaExtensionViewModel<TDev>>().InstancePerLifetimeScope();

      builder.RegisterType<FcaPropertiesFilter>().As<IFcaPropertiesFilter>().InstancePerLifetimeScope();
      builder.RegisterType<FcaPropertiesNamesGenerator>().As<IFcaPropertiesNamesGenerator>().InstancePerLifetimeScope();
      // Uses Autofac's default instance-per-dependency lifetime, so each consumer such as
      // FcaValveValueSetter gets its own generator.
      builder.RegisterType<FcaDeviceInfoPropertiesGenerator>().AsSelf();
    }
  }
}
