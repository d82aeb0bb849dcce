/*
 * The split-unit gateway as the program joins it in simulation mode: the extensions manager finds
 * its extension in the program folder (with the program's connection controller and a message box
 * that records what it is asked to show), the extension builds its simulated device, the
 * program's connection controller opens the simulated connection and reads the device type, and
 * the extension is matched to it. Initializing the extension with its module and Load need WPF (the
 * module registers the operation tab, which holds WPF fields).
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Autofac;
using Autofac.Core;
using Extension.Lorvivia.Extensions;
using lanleLor.Application.lanleLorObjects;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Communication;
using lanleLor.Configuration;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Application;
using Tests.Extensibility;

namespace Tests.Lorvivia
{
    internal sealed class SimulatedGateway : IDisposable
    {
        private readonly ApplicationTestFiles _files = new ApplicationTestFiles();

        public SimulatedGateway()
        {
            var settings = new SettingsManager(_files.ConfigurationFile);
            var eventAggregator = EventAggregator = new EventAggregator();
            ConnectionController connectionController = null;
            CommunicationController controller = null;
            var builder = new ContainerBuilder();
            builder.Register(context => controller).As<ICommunicationController>().ExternallyOwned();
            builder.Register(context => connectionController).As<IConnectionController>().ExternallyOwned();
            builder.RegisterModule<NoMessageBox>();
            builder.RegisterInstance(eventAggregator).As<IEventAggregator>();
            var container = builder.Build();

            var programFolder = Path.GetDirectoryName(new Uri(typeof(SimulatedGateway).Assembly.CodeBase).LocalPath);
            ExtensionsManager = new ExtensionsManager(container, new TestBranding(), programFolder);
            var communication = new KnxCommunication(new Falcon5DeviceAccess(), new SimulatedDeviceAccess(ExtensionsManager));
            var simulationMode = new SimulationMode(communication);
            Controller = controller = new CommunicationController(communication, null, null, eventAggregator, null, new TimeDrivenCommandQueue(), null);
            Controller.RefreshRate = 200;
            ConnectionController = connectionController = new ConnectionController(ExtensionsManager, communication, settings, eventAggregator, null,
                new ConnectionDisconnectTimer(settings, eventAggregator), new RefreshService(), simulationMode,
                new ConnectionsManagerService(settings), new Presenter(), new Dispatcher(), controller);

            ExtensionsManager.LoadExtensions();
            foreach (var extension in ExtensionsManager.LoadedExtensions.OfType<LorviviaExtension>())
                extension.InitializeSimulationMode();
            var address = ExtensionsManager.LoadedExtensions.OfType<LorviviaExtension>().Single().SimulatedDevice.Address;
            simulationMode.SelectedDevice = address;
            simulationMode.Enable();
            OpenConnectionStatus = connectionController.OpenConnection(address).OpenConnectionRequesStatus;
            Extension = ExtensionsManager.SetMatchingExtension(connectionController.DeviceType);
            Controller.StartAutomaticMode();
        }

        public ExtensionsManager ExtensionsManager { get; }
        public EventAggregator EventAggregator { get; }
        public MediationResult OpenConnectionStatus { get; }
        public IExtension Extension { get; }
        public CommunicationController Controller { get; }
        public ConnectionController ConnectionController { get; }

        public ExecutionResult ReadAfterConnecting()
        {
            return Controller.ScheduleAndWaitUntilAllExecuted(Extension.GetOperationRequestsToBeExecutedAfterConnecting().ToList(), Priority.Normal);
        }

        public void Dispose()
        {
            Controller.Stop();
            _files.Dispose();
        }

        /// <summary>
        /// Under Mono no class can implement the host's message box service (its question forms
        /// name WPF types), so the extension gets none: this hands it null wherever a constructor
        /// asks for one.
        /// </summary>
        private sealed class NoMessageBox : Module
        {
            protected override void AttachToComponentRegistration(IComponentRegistry componentRegistry, IComponentRegistration registration)
            {
                registration.Preparing += (sender, e) => e.Parameters = e.Parameters.Concat(new[] { TypedParameter.From<IMessageBoxService>(null) });
            }
        }

        /// <summary>
        /// Runs the action on the calling thread (Mono's WindowsBase lacks the dispatcher call).
        /// </summary>
        private sealed class Dispatcher : IDispatcherService
        {
            public void Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal) => action();

            public Task InvokeAsync(Action action, DispatcherPriority priority)
            {
                action();
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// The main window's panels are no part of these tests.
        /// </summary>
        private sealed class Presenter : IUIPresenter
        {
            public ViewModelBase ActivePanelViewModel => null;
            public ViewModelBase ActiveDialogViewModel => null;
            public bool IsDialogVisible => false;
            public PanelStates CurrentState => PanelStates.None;
            public PanelStates PreviousState => PanelStates.None;
            public void Initialize() { }
            public void Show(PanelStates newState) { }
            public void Show(PanelStates newState, bool withTransition) { }
            public void Back(object args = null) { }
            public void Home() { }
            public void ClearHistory() { }
        }
    }
}
