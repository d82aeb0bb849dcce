/*
 * A plug-in's simulated device as the program's simulation mode talks to it, for the plug-ins
 * whose extension classes need WPF (their texts and views are WPF resource dictionaries) and so
 * cannot be created where the tests run: the simulation data embedded in the plug-in's assembly is
 * the connected device, reached through the program's simulated device access and communication
 * controller.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Xml.Serialization;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Extensibility;

namespace Tests.Lanvaza
{
    internal sealed class SimulatedPlugin : IDisposable
    {
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        public SimulatedPlugin(Assembly pluginAssembly, string simulationResource, DeviceInfo deviceInfo)
        {
            SimulatedDevice device;
            using (var stream = pluginAssembly.GetManifestResourceStream(simulationResource))
            {
                device = (SimulatedDevice)new XmlSerializer(typeof(SimulatedDevice)).Deserialize(stream);
            }
            var host = new Host(new TestBranding(), deviceInfo, device);

            var extensionsManager = new ExtensionsManager(new ContainerBuilder().Build(), new TestBranding());
            extensionsManager.SetMatchingExtension(host);
            var communication = new KnxCommunication(null, new SimulatedDeviceAccess(extensionsManager));
            communication.EnableSimulation();
            Controller = new CommunicationController(communication, null, null, new EventAggregator(), null, TimeDrivenCommandQueue.Instance, null);
            Controller.RefreshRate = 200;
            Controller.OperationExecuted += (sender, e) => Executed.Add($"{e.Operation.Name}:{e.ExecutionResult}");
            Controller.StartAutomaticMode();
            Device = device;
        }

        public CommunicationController Controller { get; }

        public SimulatedDevice Device { get; }

        /// <summary>
        /// Name and result of each operation the controller executes.
        /// </summary>
        public BlockingCollection<string> Executed { get; } = new BlockingCollection<string>();

        public string NextExecuted()
        {
            return Executed.TryTake(out var executed, Wait) ? executed : null;
        }

        public void Dispose()
        {
            Controller.Stop();
        }

        /// <summary>
        /// Holds the simulated device where the program's extension would; the extensions manager
        /// cannot create it (nothing registers its device).
        /// </summary>
        private sealed class Host : ExtensionBase
        {
            public Host(IBranding branding, DeviceInfo deviceInfo, SimulatedDevice device)
                : base(branding)
            {
                DeviceInfo = deviceInfo;
                DeviceBrandingData.DeviceName = deviceInfo.DeviceName;
                SimulatedDevice = device;
                SimulatedDevice.Initialize(deviceInfo, branding, this);
            }

            public override void Load()
            {
            }
        }
    }
}
