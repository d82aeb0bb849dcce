/*
 * The program as a user meets it in simulation mode, below its windows: the container holds the
 * core and program services as ServiceLocator registers them (without the user interface module,
 * whose panels are WPF types, and without the WPF error manager; the message box only where WPF
 * is), the host's panel presenter, help panel and dispatcher are plain stand-ins, the extensions
 * are loaded from the program folder and the simulation list is filled as the welcome screen fills
 * it. Connect picks an address from that list and connects as the simulation tab's Simulate does:
 * simulation mode on, then the mediator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using lanleLor.Application;
using lanleLor.Application.lanleLorObjects;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Interfaces;
using lanleLor.Configuration;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Communication;
using Tests.Extensibility;

namespace Tests.Application
{
    public sealed class SimulatedProgram : IDisposable
    {
        private readonly ApplicationTestFiles _files = new ApplicationTestFiles();

        public SimulatedProgram(BrandingMode branding = BrandingMode.DRAVEVIO)
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(new SettingsManager(_files.ConfigurationFile)).As<ISettingsManager>();
            builder.RegisterInstance(new TestBranding { CurrentBranding = branding }).As<IBranding>();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterInstance(Host).As<IDispatcherService>().As<IHelpDisplayer>();
            builder.RegisterInstance(ErrorManager).As<IApplicationErrorManager>();
            builder.RegisterType<ConnectionStatistics>().SingleInstance();
            builder.Register(c => new lanleLorContext(c.Resolve<ILifetimeScope>())).SingleInstance();
            builder.RegisterType<ExtensionsManager>().AsSelf().As<IExtensionsManager>().SingleInstance();
            builder.RegisterType<ConnectionAndExtensionMediator>().As<IConnectionAndExtensionMediator>().SingleInstance();
            builder.RegisterModule<CommunicationModule>();
            builder.Register(c =>
            {
                var scope = c.Resolve<ILifetimeScope>();
                var service = c.Resolve<ICommunicationControllerService>();
                service.CreateCommunicationContoller(c.Resolve<ICommunication>(), c.Resolve<IOperationFactoryManager>(), c.Resolve<ConnectionStatistics>(),
                    c.Resolve<IEventAggregator>(), c.Resolve<IApplicationErrorManager>(), c.Resolve<ITimeDrivenCommandQueue<ICommunicationCommand>>(),
                    c.Resolve<IDispatcherService>(), null, LazyServiceProxy<IConnectionController>.Create(scope.Resolve<IConnectionController>), Presenter);
                return service.ControllerInstance;
            }).As<ICommunicationController>().SingleInstance();
            builder.RegisterType<ConnectionController>().As<IConnectionController>().SingleInstance()
                .WithParameter(new TypedParameter(typeof(IMessageBoxService), null));
            builder.RegisterType<SimulationMode>().As<ISimulationMode>().SingleInstance();
            builder.RegisterType<RefreshService>().As<IRefreshService>().SingleInstance();
            builder.RegisterType<ConnectionDisconnectTimer>().As<IConnectionDisconnectTimer>().SingleInstance();
            builder.RegisterType<ConnectionsManagerService>().As<IConnectionsManagerService>().As<IConnectionsScanner>().SingleInstance();
            builder.RegisterType<RegisteredSimulatedDevices>().As<IRegisteredSimulatedDevices>().SingleInstance();
            builder.RegisterInstance(Presenter).As<IUIPresenter>();
            if (Type.GetType("System.Windows.Visibility, PresentationCore, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") != null)
                RegisterMessageBox(builder);
            Container = builder.Build();

            ExtensionsManager = Container.Resolve<ExtensionsManager>();
            ExtensionsManager.LoadExtensions();
            foreach (var extension in ExtensionsManager.LoadedExtensions)
                extension.InitializeSimulationMode();
            Container.Resolve<IRegisteredSimulatedDevices>().RegisterSimulatedDevices(ExtensionsManager.LoadedExtensions);
        }

        /// <summary>
        /// The host's message box, where WPF is (the switch actuators' extensions take it).
        /// </summary>
        private static void RegisterMessageBox(ContainerBuilder builder)
        {
            builder.RegisterType<lanleLor.GUI.MessageBoxService>().As<IMessageBoxService>().SingleInstance();
        }

        public IContainer Container { get; }
        public ExtensionsManager ExtensionsManager { get; }
        public RecordingPresenter Presenter { get; } = new RecordingPresenter();
        public RecordingErrorManager ErrorManager { get; } = new RecordingErrorManager();
        public ProgramHost Host { get; } = new ProgramHost();
        public IConnectionController ConnectionController => Container.Resolve<IConnectionController>();
        public ICommunicationController CommunicationController => Container.Resolve<ICommunicationController>();
        public IExtension Extension => ExtensionsManager.CurrentlyLoadedExtension;

        /// <summary>
        /// The simulation list: each product range with its devices' addresses.
        /// </summary>
        public IEnumerable<SimulatedDevicesGroup> SimulationList => Container.Resolve<IRegisteredSimulatedDevices>().SimulatedDevicesGroups;

        /// <summary>
        /// What the after-connect reads ended with, and each operation they executed.
        /// </summary>
        public ExecutionResult? AfterConnectResult { get; private set; }
        public List<OperationExecutedEventArgs> AfterConnectOperations { get; } = new List<OperationExecutedEventArgs>();

        /// <summary>
        /// The WPF type the mediator stopped at before the busy screen (an extension module that
        /// registers view models), where this runtime has no WPF; Connect then returns null.
        /// </summary>
        public TypeLoadException StoppedAtWpf { get; private set; }

        /// <summary>
        /// Connects to the simulated device of the extension for the device type, under the group
        /// and address the simulation list shows it by.
        /// </summary>
        public Task<MediationResultWithDescription> Connect(ushort deviceType)
        {
            var simulatedDevice = ExtensionsManager.LoadedExtensions.Single(e => e.DeviceInfo.DeviceType == deviceType).SimulatedDevice;
            return Connect(simulatedDevice.ProductRange ?? string.Empty, simulatedDevice.Address);
        }

        /// <summary>
        /// The device the connected extension's module hands its view models (the extension's type
        /// argument), from the extension's lifetime scope.
        /// </summary>
        public object Device
        {
            get
            {
                var type = Extension.GetType();
                while (!type.IsGenericType)
                    type = type.BaseType;
                return ((ExtensionBase)Extension).LifetimeScope.Resolve(type.GetGenericArguments()[0]);
            }
        }

        /// <summary>
        /// Where WPF is missing, the mediator stops at the busy screen, the first WPF link
        /// (ExtensionInitializationProgressViewModel); what its Start does is then done as written
        /// there: the extension's after-connect requests taken, its own after-connect step run, the
        /// requests' operations scheduled and waited for; then the mediator's refreshable reads.
        /// The extension's Load (its view model) needs WPF.
        /// </summary>
        public async Task<MediationResultWithDescription> Connect(string group, string address)
        {
            var simulatedDevices = SimulationList.SingleOrDefault(g => g.Group == group);
            if (simulatedDevices == null || !simulatedDevices.Devices.Contains(address))
                throw new InvalidOperationException($"{group}: {address} is not in the simulation list");
            var simulationMode = Container.Resolve<ISimulationMode>();
            simulationMode.SelectedDevice = address;
            simulationMode.Enable();
            var controller = CommunicationController;
            controller.OperationExecuted += RecordAfterConnect;
            try
            {
                var result = await Container.Resolve<IConnectionAndExtensionMediator>().MediateConnectionAndExtension(address);
                AfterConnectResult = result.MediationResult == MediationResult.Success ? ExecutionResult.Success : AfterConnectResult;
                return result;
            }
            catch (TypeLoadException e) when ((Extension as ExtensionBase)?.LifetimeScope == null || !e.Message.Contains("ExtensionInitializationProgressViewModel"))
            {
                StoppedAtWpf = e;
                return null;
            }
            catch (TypeLoadException)
            {
                var extension = Extension;
                var operationRequests = extension.GetOperationRequestsToBeExecutedAfterConnecting().ToArray();
                await extension.PerformInitializationAfterConnectionIsEstablishedAsync(controller, null);
                AfterConnectResult = operationRequests.Length == 0
                    ? ExecutionResult.Success
                    : await controller.ScheduleAndWaitUntilExecutedAsync(operationRequests.Select(or => or.Operation), Priority.Normal);
                if (AfterConnectResult != ExecutionResult.Success)
                {
                    controller.Stop();
                    ConnectionController.CloseConnection();
                    return new MediationResultWithDescription(MediationResult.Cancelled, string.Empty);
                }

                if (extension.ReadRefreshablePropertiesOnStart)
                {
                    var refreshableOperations = extension.GetRefreshableOperationsToLoadedInitially().ToArray();
                    controller.Schedule(refreshableOperations.Where(opr => opr.DeviceInfoProperty.Refresh == false), Priority.Normal, ExecutionMode.OneTime);
                    controller.Schedule(refreshableOperations.Where(opr => opr.DeviceInfoProperty.Refresh), Priority.Normal, ExecutionMode.Cyclical);
                }
                return new MediationResultWithDescription(MediationResult.Success, string.Empty);
            }
            finally
            {
                controller.OperationExecuted -= RecordAfterConnect;
            }
        }

        private void RecordAfterConnect(object sender, OperationExecutedEventArgs e)
        {
            lock (AfterConnectOperations)
                AfterConnectOperations.Add(e);
        }

        public void Dispose()
        {
            ConnectionController.CloseConnection();
            Container.Resolve<ISimulationMode>().Disable();
            Container.Dispose();
            _files.Dispose();
        }

        /// <summary>
        /// The host's dispatcher (work runs at once, as on the UI thread) and help panel (remembers
        /// the page it was asked to show).
        /// </summary>
        public sealed class ProgramHost : IDispatcherService, IHelpDisplayer
        {
            public Uri Shown { get; private set; }
            public IHelpUtils HelpUtils => null;
            public void DisplayHelp(Uri helpUri) => Shown = helpUri;

            public void Invoke(Action action, System.Windows.Threading.DispatcherPriority priority = System.Windows.Threading.DispatcherPriority.Normal) => action();

            public Task InvokeAsync(Action action, System.Windows.Threading.DispatcherPriority priority)
            {
                action();
                return Task.CompletedTask;
            }
        }

        public sealed class RecordingPresenter : IUIPresenter
        {
            public lanleLor.Base.ViewModels.ViewModelBase ActivePanelViewModel => null;
            public lanleLor.Base.ViewModels.ViewModelBase ActiveDialogViewModel => null;
            public bool IsDialogVisible => false;
            public PanelStates CurrentState { get; private set; }
            public PanelStates PreviousState { get; private set; }
            public void Initialize() { }
            public void Show(PanelStates newState) => Show(newState, false);
            public void Show(PanelStates newState, bool withTransition)
            {
                PreviousState = CurrentState;
                CurrentState = newState;
            }
            public void Back(object args = null) => CurrentState = PreviousState;
            public void Home() => CurrentState = PanelStates.MainMenu;
            public void ClearHistory() { }
        }
    }
}
