/*
 * An energy meter as the program joins it in simulation mode: the extensions manager finds the
 * meters' extensions in the program folder, the program sets up their simulated devices, the
 * communication controller talks to the simulated device of the chosen type, and the extension is
 * initialized from the program's container, so its device comes from the extension's own module.
 * The steps after that (the progress screen and Load, whose view models hold WPF types) need WPF.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Extensibility;
using lanleLor.Quasator.Devices;
using Microsoft.Practices.Prism.Events;
using Tests.Extensibility;

namespace Tests.Quasator
{
    internal sealed class SimulatedEnergyMeter : IDisposable
    {
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        public SimulatedEnergyMeter(ushort deviceType)
        {
            CommunicationController controller = null;
            var builder = new ContainerBuilder();
            builder.Register(context => controller).As<ICommunicationController>().ExternallyOwned();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            var container = builder.Build();

            var programFolder = Path.GetDirectoryName(new Uri(typeof(SimulatedEnergyMeter).Assembly.CodeBase).LocalPath);
            ExtensionsManager = new ExtensionsManager(container, new TestBranding(), programFolder);
            ExtensionsManager.LoadExtensions();
            foreach (var extension in ExtensionsManager.LoadedExtensions)
                extension.InitializeSimulationMode();

            var communication = new KnxCommunication(null, new SimulatedDeviceAccess(ExtensionsManager));
            communication.EnableSimulation();
            Controller = controller = new CommunicationController(communication, null, null, new EventAggregator(), null, TimeDrivenCommandQueue.Instance, null);
            Controller.RefreshRate = 200;

            Extension = ExtensionsManager.SetMatchingExtension(deviceType);
            ApplicationVersion = ExtensionBase.GetApplicationVersion(Extension.SimulatedDevice.Read(ExtensionBase.ApplicationPropertyName));
            Extension.Initialize(new lanleLorContext(container), ApplicationVersion);
            communication.DeviceAccess.OpenConnection((IConnectionInterface)null, Extension.SimulatedDevice.Address);
            Controller.StartAutomaticMode();
            var deviceClass = Extension.GetType().BaseType.GetGenericArguments()[0];
            Device = (IEnergyDevice)((ExtensionBase)Extension).LifetimeScope.Resolve(deviceClass);
        }

        public ExtensionsManager ExtensionsManager { get; }
        public IExtension Extension { get; }
        public string ApplicationVersion { get; }
        public CommunicationController Controller { get; }
        public IEnergyDevice Device { get; }

        public ExecutionResult ReadInitially()
        {
            return Controller.ScheduleAndWaitUntilAllExecuted(Extension.GetOperationRequestsToBeExecutedAfterConnecting().ToList(), Priority.Normal);
        }

        /// <summary>
        /// Names and results of the operations the controller executes from now on.
        /// </summary>
        public BlockingCollection<string> RecordExecuted()
        {
            var executed = new BlockingCollection<string>();
            Controller.OperationExecuted += (sender, e) => executed.Add($"{e.Operation.Name}:{e.ExecutionResult}");
            return executed;
        }

        public static List<T> Take<T>(BlockingCollection<T> items, int count)
        {
            var taken = new List<T>();
            while (taken.Count < count && items.TryTake(out var item, Wait))
                taken.Add(item);
            return taken;
        }

        public void Dispose()
        {
            Controller.Stop();
        }
    }
}
