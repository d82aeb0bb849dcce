/*
 * The weather station as the program joins it in simulation mode: the extensions manager finds the
 * weather-station extension in the program folder, the extension sets up its simulated device, and
 * the extension is initialized from the program's container with the communication controller in
 * simulation mode, so its firmware services come from the extension's own module.
 */
using System;
using System.IO;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication;
using lanleLor.Extensibility;
using lanleLor.Wzs;
using Microsoft.Practices.Prism.Events;
using Tests.Extensibility;

namespace Tests.Wzs
{
    internal sealed class SimulatedWzs : IDisposable
    {
        public SimulatedWzs()
        {
            CommunicationController controller = null;
            var builder = new ContainerBuilder();
            builder.Register(context => controller).As<ICommunicationController>().ExternallyOwned();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            var container = builder.Build();

            var programFolder = Path.GetDirectoryName(new Uri(typeof(SimulatedWzs).Assembly.CodeBase).LocalPath);
            var extensionsManager = new ExtensionsManager(container, new TestBranding(), programFolder);
            extensionsManager.LoadExtensions();

            var communication = new KnxCommunication(null, new SimulatedDeviceAccess(extensionsManager));
            communication.EnableSimulation();
            Controller = controller = new CommunicationController(communication, null, null, new EventAggregator(), null, TimeDrivenCommandQueue.Instance, null);

            Extension = extensionsManager.SetMatchingExtension(WzsExtension.DeviceType);
            Extension.InitializeSimulationMode();
            Extension.Initialize(new lanleLorContext(container), "1.0");
            Scope = ((ExtensionBase)Extension).LifetimeScope;
        }

        public IExtension Extension { get; }
        public CommunicationController Controller { get; }
        public ILifetimeScope Scope { get; }

        public void Dispose()
        {
            Controller.Stop();
        }
    }
}
