/*
 * Builds the program's container once at start: the settings and branding instances, the core
 * services of the framework (communication, extensions, connect chain, dispatcher, errors), the
 * program's own services (connection controller, simulation, refresh, disconnect timer,
 * localization, connections, updates, help, culture), the user interface module and the tool
 * modules of plug-in assemblies (an assembly in the program's folder with Autofac modules and no
 * device extension, such as SBus). Context is the built container.
 */
using System.Linq;
using System.Reflection;
using Autofac;
using lanleLor.Application;
using lanleLor.Application.lanleLorObjects;
using lanleLor.Application.UI;
using lanleLor.Application.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Interfaces;
using lanleLor.Extensibility;
using lanleLor.Utils;
using lanleLor.Update.UpdateDownloaders;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Configuration
{
    public static class ServiceLocator
    {
        public static IContainer Context { get; private set; }

        public static void Configure(ISettingsManager settingsManager, IBranding branding)
        {
            var builder = new ContainerBuilder();

            builder.RegisterInstance(settingsManager).As<ISettingsManager>().ExternallyOwned();
            builder.RegisterInstance(branding).As<IBranding>().ExternallyOwned();

            RegisterCoreServices(builder);
            RegisterProgramServices(builder);
            builder.RegisterModule(new UIModuleConfiguration(branding));
            RegisterToolModules(builder);

            Context = builder.Build();
        }

        private static void RegisterCoreServices(ContainerBuilder builder)
        {
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterType<DispatcherService>().As<IDispatcherService>().SingleInstance();
            builder.RegisterType<ApplicationErrorManager>().As<IApplicationErrorManager>().SingleInstance();
            builder.RegisterType<DefaultSleepService>().As<ISleepService>().SingleInstance();
            builder.RegisterType<ConnectionStatistics>().SingleInstance();
            builder.RegisterType<CommandUtils>().As<ICommandUtils>().SingleInstance();
            builder.Register(c => new lanleLorContext(c.Resolve<ILifetimeScope>())).SingleInstance();
            builder.RegisterType<ExtensionsManager>().AsSelf().As<IExtensionsManager>().SingleInstance();
            builder.RegisterType<ConnectionAndExtensionMediator>().As<IConnectionAndExtensionMediator>().SingleInstance();

            // The bus and simulated device accesses, the medium switching between them, the
            // operation factories and the communication controller's service.
            builder.RegisterModule<CommunicationModule>();
            builder.Register(CreateCommunicationController).As<ICommunicationController>().SingleInstance();
        }

        private static void RegisterProgramServices(ContainerBuilder builder)
        {
            builder.RegisterType<ConnectionController>().As<IConnectionController>().SingleInstance();
            builder.RegisterType<SimulationMode>().As<ISimulationMode>().SingleInstance();
            builder.RegisterType<RefreshService>().As<IRefreshService>().SingleInstance();
            builder.RegisterType<ConnectionDisconnectTimer>().As<IConnectionDisconnectTimer>().SingleInstance();
            builder.RegisterType<ConfigurationBasedLocalization>().As<ILocalization>().SingleInstance();
            builder.RegisterType<CultureInformationProvider>().As<ICultureInformationProvider>().SingleInstance();
            builder.RegisterType<HelpUtils>().As<IHelpUtils>().SingleInstance();
            builder.RegisterType<ConnectionsManagerService>().As<IConnectionsManagerService>().As<IConnectionsScanner>().SingleInstance();
            builder.RegisterType<SelectedConnectionManager>().As<ISelectedConnectionManager>().SingleInstance();
            builder.RegisterType<RegisteredSimulatedDevices>().As<IRegisteredSimulatedDevices>().SingleInstance();
            builder.RegisterType<lanleLorUpdatesViewModel>().As<IUpdatesTab>().SingleInstance();
            builder.RegisterType<FileDownloader>().As<IFileDownloader>().SingleInstance();
            builder.Register(c => c.Resolve<HttpBasedUpdateDownloader>()).As<Base.Interfaces.DownloadInterfaces.IUpdateDownloader>();
        }

        /// <summary>
        /// The communication controller reads the selected channel from the connection controller,
        /// which itself takes the communication controller: it gets the connection controller
        /// through a proxy that resolves it at the first call.
        /// </summary>
        private static ICommunicationController CreateCommunicationController(IComponentContext context)
        {
            var scope = context.Resolve<ILifetimeScope>();
            var service = context.Resolve<ICommunicationControllerService>();
            service.CreateCommunicationContoller(
                context.Resolve<ICommunication>(),
                context.Resolve<IOperationFactoryManager>(),
                context.Resolve<ConnectionStatistics>(),
                context.Resolve<IEventAggregator>(),
                context.Resolve<IApplicationErrorManager>(),
                context.Resolve<ITimeDrivenCommandQueue<ICommunicationCommand>>(),
                context.Resolve<IDispatcherService>(),
                LazyServiceProxy<IMessageBoxService>.Create(scope.Resolve<IMessageBoxService>),
                LazyServiceProxy<IConnectionController>.Create(scope.Resolve<IConnectionController>),
                LazyServiceProxy<IUIPresenter>.Create(scope.Resolve<IUIPresenter>));
            return service.ControllerInstance;
        }

        private static void RegisterToolModules(ContainerBuilder builder)
        {
            foreach (var assembly in AssemblyLoader.GetPluginAssemblies().Where(IsToolAssembly))
            {
                builder.RegisterAssemblyModules(assembly);
            }
        }

        /// <summary>
        /// A plug-in assembly without a device extension; an extension registers its own module
        /// when it is initialized.
        /// </summary>
        private static bool IsToolAssembly(Assembly assembly)
        {
            try
            {
                return !assembly.GetTypes().Any(type => type.IsClass && !type.IsAbstract && typeof(IExtension).IsAssignableFrom(type));
            }
            catch (ReflectionTypeLoadException)
            {
                return false;
            }
        }
    }
}
