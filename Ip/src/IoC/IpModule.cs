/*
 * An Autofac module that wires the services of the IP devices tab into the host (the program
 * registers the tool modules of its plug-in assemblies; IpTabModule registers the tab itself). Its
 * static constructor merges the tab's texts and view templates into the application resources;
 * Load registers the discovery with its discoverers, the unicast groups, the firmware updates and
 * the traffic capture, single instances shared by every resolve.
 */
using System.Net;
using Autofac;
using lanleLor.GUI.Utils;
using lanleLor.Ip.Communication;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Devices.FirmwareUpdaters;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Helpers;
using lanleLor.Ip.Interfaces;
using lanleLor.Ip.IPDiscoverers;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Interfaces;
using lanleLor.Ip.RawData;
using lanleLor.Ip.Utils;
using lanleLor.Utils.Firewall;
using lanleLor.Utils.Pool;

namespace lanleLor.Ip.IoC
{
    public class IpModule : Module
    {
        /// <summary>
        /// Runs once, before the first IpModule is created or used, so the three pack URIs into the
        /// Ip assembly are merged into the application resources only once, however many containers
        /// load this module.
        /// </summary>
        static IpModule()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Ip;component/Localization/LocalizableStrings.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/Ip;component/View/IpDataTemplates.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/Ip;component/View/DataTemplatesRibbon.xaml");
        }

        protected override void Load(ContainerBuilder builder)
        {
            // A single DiscoveryService means every consumer sees the same DiscoveryIsRunning flag
            // and the same OnDeviceDiscovered subscribers.
            builder.RegisterType<DiscoveryService>().As<IDiscoveryService>().SingleInstance();
            // The UDP clients are pooled by IPEndPoint, and this one pool is shared by every
            // resolve.
            builder.RegisterType<UdpClientsPool>().As<IResourcesPool<IPEndPoint, IUdpCustomClient>>().SingleInstance();
            builder.RegisterType<NullDeviceCommunication>().As<IIPDeviceComunication>().SingleInstance();
            // All three discoverers are registered under ISpecificIpDiscoverer, so a constructor
            // asking for IEnumerable<ISpecificIpDiscoverer> receives every one of them. A plain
            // ISpecificIpDiscoverer resolves to the last registration,
            // Iprs311SimulatedDeviceDiscoverer.
            builder.RegisterType<MlcDiscoverer>().As<ISpecificIpDiscoverer>().SingleInstance();
            builder.RegisterType<Qas364Discoverer>().As<ISpecificIpDiscoverer>().SingleInstance();
            builder.RegisterType<Iprs311SimulatedDeviceDiscoverer>().As<ISpecificIpDiscoverer>().SingleInstance();
            builder.RegisterType<DeviceFactory>().As<IDeviceFactory>().SingleInstance();
            // As a single instance, the text filter, selected device type and view mode set by one
            // view model are seen by every other user of IFilter.
            builder.RegisterType<Filter>().As<IFilter>().SingleInstance();
            builder.RegisterType<DeviceTypeRenderer>().As<IDeviceTypeRenderer>().SingleInstance();
            builder.RegisterType<SupportedDevicesManager>().As<ISupportedDevicesManager>().SingleInstance();
            builder.RegisterType<RawDataFactory>().As<IRawDataFactory>().SingleInstance();
            builder.RegisterType<PathUtils>().As<IPathUtils>().SingleInstance();
            builder.RegisterType<FirewallChecker>().As<IFirewallChecker>().SingleInstance();
            builder.RegisterType<FirewallIssueReporter>().As<IFirewallIssueReporter>().SingleInstance();

            builder.RegisterType<UnicastGroupManager>().As<IUnicastGroupManager>().SingleInstance();
            builder.RegisterType<UnicastGroupNameToColorMapper>().As<IUnicastGroupNameToColorMapper>().SingleInstance();

            builder.RegisterType<FirmwareProvider>().As<IFirmwareProvider>().SingleInstance();
            builder.RegisterType<Iprs3xxOperationsFactory>().As<IIprs3xxOperationsFactory>().SingleInstance();
            builder.RegisterType<FirmwareUpdateNotificationReceiverHttpHostFactory>().As<IFirmwareUpdateNotificationReceiverHttpHostFactory>().SingleInstance();
            builder.RegisterType<FirmwareUpdaterProvider>().As<IFirmwareUpdaterProvider>().SingleInstance();
            // The updater and its FirmwareUpdateEvent are shared by every dialog, so each run
            // subscribes and unsubscribes around its own update.
            builder.RegisterType<BatchFirmwareUpdater>().As<IBatchFirmwareUpdater>().SingleInstance();

            // A lambda is used because the provider needs Initialize with a TrafficLogger before
            // anyone uses it, which RegisterType cannot do. With SingleInstance, the lambda runs
            // once, on the first resolve.
            builder.Register(c =>
            {
                var provider = new TrafficLoggerProvider();
                provider.Initialize(new TrafficLogger());
                return provider;
            }).As<ITrafficLoggerProvider>().SingleInstance();

            base.Load(builder);
        }
    }
}
