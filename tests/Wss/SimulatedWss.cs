/*
 * The WS/S as the program joins it in simulation mode: the extensions manager finds the WS/S
 * extension in the program folder, the extension sets up its simulated device (as the welcome
 * screen does when simulation is chosen), the communication controller talks to it, and the
 * extension is initialized from the program's container, so its device comes from the extension's
 * own module. The steps after that (the progress screen and Load) need WPF.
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
using lanleLor.Wss.Model;
using Microsoft.Practices.Prism.Events;
using Tests.Extensibility;

namespace Tests.Wss
{
    internal sealed class SimulatedWss : IDisposable
    {
        public const ushort DeviceType = 41116;

        public SimulatedWss()
        {
            CommunicationController controller = null;
            var builder = new ContainerBuilder();
            builder.Register(context => controller).As<ICommunicationController>().ExternallyOwned();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            var container = builder.Build();

            var programFolder = Path.GetDirectoryName(new Uri(typeof(SimulatedWss).Assembly.CodeBase).LocalPath);
            ExtensionsManager = new ExtensionsManager(container, new TestBranding(), programFolder);
            ExtensionsManager.LoadExtensions();

            var communication = new KnxCommunication(null, new SimulatedDeviceAccess(ExtensionsManager));
            communication.EnableSimulation();
            Controller = controller = new CommunicationController(communication, null, null, new EventAggregator(), null, TimeDrivenCommandQueue.Instance, null);
            Controller.RefreshRate = 200;

            Extension = ExtensionsManager.SetMatchingExtension(DeviceType);
            Extension.InitializeSimulationMode();
            Extension.Initialize(new lanleLorContext(container), "1.0");
            communication.DeviceAccess.OpenConnection((IConnectionInterface)null, Extension.SimulatedDevice.Address);
            Controller.StartAutomaticMode();
            Device = ((ExtensionBase)Extension).LifetimeScope.Resolve<IWssDevice>();
        }

        public ExtensionsManager ExtensionsManager { get; }
        public IExtension Extension { get; }
        public CommunicationController Controller { get; }
        public IWssDevice Device { get; }

        public ExecutionResult ReadInitially()
        {
            return Controller.ScheduleAndWaitUntilAllExecuted(Extension.GetOperationRequestsToBeExecutedAfterConnecting().ToList(), Priority.Normal);
        }

        public void Dispose()
        {
            Controller.Stop();
        }
    }
}
