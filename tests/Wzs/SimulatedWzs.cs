/*
 * The weather station as the program joins it in simulation mode: the extensions manager finds the
 * weather-station extension in the program folder, the extension sets up its simulated device, the
 * program's communication module (operation factories, filter service, communication service)
 * and the controller from its service talk to it, and the extension is initialized from that
 * container, so its model, firmware services and tabs' data come from the extension's own module.
 * Load (the tabs' view models) needs WPF.
 */
using System;
using System.IO;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Extensibility;
using lanleLor.Wzs;
using Microsoft.Practices.Prism.Events;
using Tests.Communication;
using Tests.Extensibility;

namespace Tests.Wzs
{
    internal sealed class SimulatedWzs : IDisposable
    {
        public SimulatedWzs()
        {
            var programFolder = Path.GetDirectoryName(new Uri(typeof(SimulatedWzs).Assembly.CodeBase).LocalPath);
            var extensionsManager = new ExtensionsManager(new ContainerBuilder().Build(), new TestBranding(), programFolder);
            extensionsManager.LoadExtensions();
            Extension = extensionsManager.SetMatchingExtension(WzsExtension.DeviceType);
            Extension.InitializeSimulationMode();

            var builder = new ContainerBuilder();
            builder.RegisterModule<CommunicationModule>();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterInstance(extensionsManager).As<IExtensionsManager>();
            builder.RegisterInstance(new RecordingErrorManager()).As<IApplicationErrorManager>();
            builder.Register(c => c.Resolve<ICommunicationControllerService>().ControllerInstance).As<ICommunicationController>().SingleInstance();
            Container = builder.Build();

            var communication = Container.Resolve<ICommunication>();
            communication.EnableSimulation();
            communication.DeviceAccess.OpenConnection(new ConnectionInterface(), Extension.SimulatedDevice.Address);
            Container.Resolve<ICommunicationControllerService>().CreateCommunicationContoller(communication, Container.Resolve<IOperationFactoryManager>(),
                new ConnectionStatistics(), Container.Resolve<IEventAggregator>(), Container.Resolve<IApplicationErrorManager>(),
                Container.Resolve<ITimeDrivenCommandQueue<ICommunicationCommand>>(), null, null, null, null);
            Controller = Container.Resolve<ICommunicationController>();
            Controller.RefreshRate = 200;
            Controller.StartAutomaticMode();

            Extension.Initialize(new lanleLorContext(Container), "1.0");
            Scope = ((ExtensionBase)Extension).LifetimeScope;
        }

        public IExtension Extension { get; }
        public IContainer Container { get; }
        public ICommunicationController Controller { get; }
        public ILifetimeScope Scope { get; }

        /// <summary>
        /// What the mediator does after connecting: the initial reads, then the refreshable
        /// properties, those marked Refresh cyclically.
        /// </summary>
        public ExecutionResult Connect()
        {
            var result = Controller.ScheduleAndWaitUntilAllExecuted(Extension.GetOperationRequestsToBeExecutedAfterConnecting().ToList(), Priority.Normal);
            var refreshable = Extension.GetRefreshableOperationsToLoadedInitially().ToArray();
            Controller.Schedule(refreshable.Where(request => !request.DeviceInfoProperty.Refresh), Priority.Normal, ExecutionMode.OneTime);
            Controller.Schedule(refreshable.Where(request => request.DeviceInfoProperty.Refresh), Priority.Normal, ExecutionMode.Cyclical);
            return result;
        }

        public void Dispose()
        {
            Controller.Stop();
            Controller.Clear();
            Container.Dispose();
        }
    }
}
