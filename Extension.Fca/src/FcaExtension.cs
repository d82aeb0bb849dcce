/*
 * Serves as the shared base for the fan-coil actuator extensions: it builds the device description
 * every variant starts from and hands the container module for the variant's device TDev to the
 * host. Three static generators are built in dependency order (descriptor, then names generator,
 * then properties generator) and are shared by all instances of a variant. Each constructor
 * appends the generated per-channel properties and the embedded knxml description to DeviceInfo,
 * then sets the ordinary and Jaeger product ranges.
 * The variant subclasses overwrite the type and name afterwards.
 */
namespace lanleLor.Fca
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Autofac;
  using lanleLor.AnalogDevice;
  using lanleLor.Base;
  using lanleLor.Base.Interfaces;
  using lanleLor.Base.Interfaces.Communication;
  using lanleLor.Communication.Operations;
  using lanleLor.Fca.Communication.AccessModes;
  using lanleLor.Fca.Devices;
  using lanleLor.Fca.IoC;
  using lanleLor.Fca.Model;
  using lanleLor.Fca.Model.Properties;
  using lanleLor.Fca.ViewModels;
  using lanleLor.GUI.Utils;
  using Microsoft.Practices.Prism.Events;

  public abstract class FcaExtension<TDev> : AnalogDeviceExtensionBase<IFcaDevice, FcaExtensionViewModel<TDev>, FcaDeviceDescriptor>
    where TDev : IFcaDevice
  {
    private static readonly FcaDeviceDescriptor DeviceDescriptor = new FcaDeviceDescriptor();

    /// <summary>
    /// Static field initializers run in textual order, so DeviceDescriptor must stay declared above
    /// the generators that receive it.
    /// </summary>
    private static readonly FcaPropertiesNamesGenerator PropertiesNamesGenerator =
      new FcaPropertiesNamesGenerator(DeviceDescriptor);

    private static readonly FcaDeviceInfoPropertiesGenerator PropertiesGenerator =
      new FcaDeviceInfoPropertiesGenerator(DeviceDescriptor, PropertiesNamesGenerator);

    /// <summary>
    /// Runs once per process, after the static fields and before any instance constructor builds
    /// properties, so the resource dictionary and the Fan and Output access modes are registered by
    /// then.
    /// </summary>
    static FcaExtension()
    {
      ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Fca;component/View/FcaResourceDictionary.xaml");

      PropertiesAccessModeBase.RegisterAccessMode(new FanAccessMode());
      PropertiesAccessModeBase.RegisterAccessMode(new OutputAccessMode());
    }

    protected FcaExtension(IBranding branding)
      : base(branding)
    {
      // Each call maps one channel list to one property per channel; the knxml description loaded
      // from the assembly's embedded resources is appended last.
      this.DeviceInfo.Append(PropertiesGenerator.GetValveDeviceChannelsConfigurationProperties());
      this.DeviceInfo.Append(PropertiesGenerator.GetFanConfigurationProperties());
      this.DeviceInfo.Append(PropertiesGenerator.GetOutputConfigurationProperties());
      this.DeviceInfo.Append(PropertiesGenerator.GetBinaryInputConfigurationProperties());
      this.DeviceInfo.Append(PropertiesGenerator.GetOutputDataProperties());
      this.DeviceInfo.Append(PropertiesGenerator.GetBinaryInputsDataProperties());
      this.DeviceInfo.Append(PropertiesGenerator.GetValeDeviceChannelsDataProperties());
      this.DeviceInfo.Append(PropertiesGenerator.GetFanDataProperties());
      this.DeviceInfo.Append(PropertiesGenerator.GetFanAdditionalDataProperties());
      this.DeviceInfo.Append(PropertiesGenerator.GetReadChannelPrioritiesProperties());
      this.DeviceInfo.Append(
        DeviceInfoExtension.LoadDeviceInfo("lanleLor.Fca.Fca.knxml", typeof(FcaExtension<TDev>)));

      this.DeviceBrandingData.IsJaegerSupported = true;
      // Both ranges list the four variants in the same order, and each position matches the
      // DeviceName and JaegerDeviceName pair set in the corresponding subclass.
      this.DeviceBrandingData.ProductRange = new ProductRange("FCA/S")
        {
          Products =
            new List<ProductLine>
              {
                new ProductLine("FCA/S 1.1.1.2"), new ProductLine("FCA/S 1.1.2.2"), new ProductLine("FCA/S 1.2.1.2"),
                new ProductLine("FCA/S 1.2.2.2")
              }
        };
      this.DeviceBrandingData.JaegerProductRange = new ProductRange("6164")
        {
          Products =
            new List<ProductLine>
              {
                new ProductLine("6164/49"), new ProductLine("6164/43-101"), new ProductLine("6164/48"),
                new ProductLine("6164/47-101")
              }
        };
    }

    public override Autofac.Module GetModule()
    {
      // Any exception from reading or parsing the application version, such as a malformed string,
      // falls back to version 0.1, so the provider itself never throws.
      Func<System.Version> applicationVersionProvider = () =>
        {
          try
          {
            return new System.Version(this.GetApplicationVersion());
          }
          catch (Exception)
          {
            return new System.Version("0.1");
          }
        };
      // The provider is passed unevaluated; FcaModule calls it each time Autofac activates a
      // device.
      return new FcaModule<TDev>(this.DeviceInfo, applicationVersionProvider);
    }

    public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
    {
      // The device of this lifetime scope reads the channel configurations its view model builds
      // the tabs from.
      var device = this.LifetimeScope.Resolve<IFcaDevice>();
      return device.CreateOperationsToReadInitially().Select(op => new OperationRequest(op));
    }

    public override IEnumerable<IOperationRequest> GetRefreshableOperationsToLoadedInitially()
    {
      // No operations are queued for refresh when the extension first loads.
      return Enumerable.Empty<IOperationRequest>();
    }

    protected override void UnloadExtension(IEventAggregator eventAggregator)
    {
    }

    public override Uri GetHelpUri()
    {
      return null;
    }
  }
}
