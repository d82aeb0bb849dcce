/*
 * Registers the weather station's services with Autofac on top of the shared analog-device
 * registrations. Most services are one instance per lifetime scope, so the firmware, model and
 * view-model pieces resolved in one scope share objects.
 */
using Autofac;

using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.IoC;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.Services;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Wzs.Firmware;
using lanleLor.Wzs.FirmwareUpdate;
using lanleLor.Wzs.Model;
using lanleLor.Wzs.ViewModels;

namespace lanleLor.Wzs.IoC
{
    internal class WzsModule : AnalogDeviceModuleBase<WzsDeviceDescriptor>
    {
        private readonly WzsExtension _extension;

        public WzsModule(DeviceInfo deviceInfo, WzsExtension extension) : base(deviceInfo)
        {
            _extension = extension;
        }

        protected override void Load(ContainerBuilder builder)
        {
            // Runs the base registrations first; for any service registered again below, Autofac's
            // default is that the later registration wins.
            base.Load(builder);

            // Hands out the extension object passed to the constructor rather than building a new
            // one.
            builder.Register(c => _extension).As<IExtension>();
            builder.RegisterType<ThresholdValueSetter<WzsDeviceDescriptor>>().As<IThresholdValueSetter>().InstancePerLifetimeScope();
            // The property names and device-info properties the threshold setter and the
            // properties filter build on, for this device's descriptor.
            builder.RegisterType<AnalogDeviceInfoPropertiesGenerator<WzsDeviceDescriptor>>().InstancePerLifetimeScope();
            builder.RegisterType<AnalogDevicePropertiesNamesGenerator<WzsDeviceDescriptor>>().InstancePerLifetimeScope();

            // Both bootloader implementations are registered only as their concrete types, so they
            // resolve by class, as a new instance each time.
            builder.RegisterType<FalconBootLoaderCommunication>();
            builder.RegisterType<DemoBootLoaderCommunication>();
            builder.RegisterType<BootLoaderCommunicationProvider>().As<IBootLoaderCommunicationProvider>().InstancePerLifetimeScope();

            builder.RegisterType<FirmwareGenerator>().As<IFirmwareTelegramGenerator>().InstancePerLifetimeScope();
            // One registration serves two interfaces, so within a scope the updater and the
            // progress logger resolved elsewhere are the same object.
            builder.RegisterType<FirmwareUpdater>().As<IFirmwareUpdater>().As<IFirmwareUpdateProgressLogger>().InstancePerLifetimeScope();
            builder.RegisterType<FirmwareProvider>().As<IFirmwareProvider>().InstancePerLifetimeScope();
            builder.RegisterType<FirmwareReader>().As<IFirmwareReader>().InstancePerLifetimeScope();

            builder.RegisterType<WzsModel>().As<IWzsModel>().As<IAnalogInputDeviceDescriptorProvider>().InstancePerLifetimeScope();
            builder.RegisterType<WzsExtensionViewModel>().InstancePerLifetimeScope();

            builder.RegisterType<WzsPropertiesFilter>().As<IWzsPropertiesFilter>().InstancePerLifetimeScope();
            builder.RegisterType<WzsScallingService>().As<IWzsScallingService>().InstancePerLifetimeScope();
            builder.RegisterType<WzsChannelInformation>().As<IWzsChannelInformation>().InstancePerLifetimeScope();
            builder.RegisterType<WzsLogicInputRenderer>().As<IWzsLogicInputRenderer>().InstancePerLifetimeScope();
            // No lifetime is given, so every resolve creates a new controller.
            builder.RegisterType<ChannelsListController>().As<IChannelsListController>();
        }
    }
}
