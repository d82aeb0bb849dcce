/*
 * An FCA/S as the program joins it in simulation mode: the extensions manager finds the variant's
 * extension in the program folder, the communication controller talks to the extension's simulated
 * device, and the extension is initialized from the program's container, so its device comes from
 * the extension's own module. The steps after that (the progress screen and Load, whose tabs hold
 * WPF types) need WPF.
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
using lanleLor.Fca.Devices;
using Microsoft.Practices.Prism.Events;
using Tests.Extensibility;

namespace Tests.Fca
{
    internal sealed class SimulatedFca : IDisposable
    {
        public SimulatedFca(ushort deviceType)
        {
            CommunicationController controller = null;
            var builder = new ContainerBuilder();
            builder.Register(context => controller).As<ICommunicationController>().ExternallyOwned();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            var container = builder.Build();

            var programFolder = Path.GetDirectoryName(new Uri(typeof(SimulatedFca).Assembly.CodeBase).LocalPath);
            ExtensionsManager = new ExtensionsManager(container, new TestBranding(), programFolder);
            ExtensionsManager.LoadExtensions();

            var communication = new KnxCommunication(null, new SimulatedDeviceAccess(ExtensionsManager));
            communication.EnableSimulation();
            Controller = controller = new CommunicationController(communication, null, null, new EventAggregator(), null, TimeDrivenCommandQueue.Instance, null);
            Controller.RefreshRate = 200;

            Extension = ExtensionsManager.SetMatchingExtension(deviceType);
            Extension.Initialize(new lanleLorContext(container), "1.2");
            communication.DeviceAccess.OpenConnection((IConnectionInterface)null, Extension.SimulatedDevice.Address);
            Controller.StartAutomaticMode();
            Device = ((ExtensionBase)Extension).LifetimeScope.Resolve<IFcaDevice>();
        }

        public ExtensionsManager ExtensionsManager { get; }
        public IExtension Extension { get; }
        public CommunicationController Controller { get; }
        public IFcaDevice Device { get; }

        public ExecutionResult ReadInitially()
        {
            return Controller.ScheduleAndWaitUntilAllExecuted(Extension.GetOperationRequestsToBeExecutedAfterConnecting().ToList(), Priority.Normal);
        }

        /// <summary>
        /// The bytes last written to the simulated device under a builder property's name
        /// (Obj{object}.Prop{property}).
        /// </summary>
        public byte[] Written(string propertyName)
        {
            return (byte[])Extension.SimulatedDevice.Read(propertyName);
        }

        public void Dispose()
        {
            Controller.Stop();
        }
    }
}
