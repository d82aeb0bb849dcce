/*
 * An AA/A or AA/S as the program joins it in simulation mode: the extensions manager finds the
 * extensions in the program folder, the extension builds its simulated device (as the welcome
 * screen has every extension do), the communication controller talks to it, and the extension is
 * initialized from the program's container, so its device comes from the extension's own module.
 * Load and the extension's view models need WPF.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using lanleLor.Aax.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Extensibility;

namespace Tests.Aax
{
    internal sealed class SimulatedAax : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly BlockingCollection<string> _executed = new BlockingCollection<string>();

        public SimulatedAax(ushort deviceType)
        {
            CommunicationController controller = null;
            var builder = new ContainerBuilder();
            builder.Register(context => controller).As<ICommunicationController>().ExternallyOwned();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            var container = builder.Build();

            var programFolder = Path.GetDirectoryName(new Uri(typeof(SimulatedAax).Assembly.CodeBase).LocalPath);
            ExtensionsManager = new ExtensionsManager(container, new TestBranding(), programFolder);
            ExtensionsManager.LoadExtensions();

            var communication = new KnxCommunication(null, new SimulatedDeviceAccess(ExtensionsManager));
            communication.EnableSimulation();
            Controller = controller = new CommunicationController(communication, null, null, new EventAggregator(), null, TimeDrivenCommandQueue.Instance, null);
            Controller.RefreshRate = 200;
            Controller.OperationExecuted += (sender, e) => _executed.Add($"{e.Operation.Name}:{e.ExecutionResult}");

            Extension = ExtensionsManager.SetMatchingExtension(deviceType);
            Extension.InitializeSimulationMode();
            Extension.Initialize(new lanleLorContext(container), "1.0");
            communication.DeviceAccess.OpenConnection((IConnectionInterface)null, Extension.SimulatedDevice.Address);
            Controller.StartAutomaticMode();
            Device = (IAaxDevice)((ExtensionBase)Extension).LifetimeScope.Resolve(Extension.GetType().BaseType.GetGenericArguments()[0]);
        }

        public ExtensionsManager ExtensionsManager { get; }
        public IExtension Extension { get; }
        public CommunicationController Controller { get; }
        public IAaxDevice Device { get; }

        public ExecutionResult ReadInitially()
        {
            var result = Controller.ScheduleAndWaitUntilAllExecuted(Extension.GetOperationRequestsToBeExecutedAfterConnecting().ToList(), Priority.Normal);
            while (_executed.TryTake(out _)) { }
            return result;
        }

        /// <summary>
        /// Names and results of the next operations the controller executes.
        /// </summary>
        public List<string> TakeExecuted(int count)
        {
            var taken = new List<string>();
            while (taken.Count < count && _executed.TryTake(out var name, Wait))
                taken.Add(name);
            return taken;
        }

        /// <summary>
        /// The bytes last written to a property of the simulated device.
        /// </summary>
        public byte[] Written(byte objectId, byte propertyId)
        {
            return (byte[])Extension.SimulatedDevice.Read($"Obj{objectId}.Prop{propertyId}");
        }

        public void Dispose()
        {
            Controller.Stop();
        }
    }
}
