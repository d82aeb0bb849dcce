/*
 * The shutter actuator on the bus, where the device answers the request it is sent rather than a
 * value's name as in simulation: the request names the channel (status requests in their second
 * byte, writes as the channel's communication object) and goes to the property's first element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using lanleLor.Application.lanleLorObjects;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Configuration;
using lanleLor.Extensibility;
using lanleLor.Lanvaza.IoC;
using lanleLor.Lanvaza.ViewModels;
using Microsoft.Practices.Prism.Events;
using Tests.Application;
using Tests.Communication;
using Tests.Extensibility;
using Xunit;

namespace Tests.Lanvaza
{
    public class LanvazaOnTheBusTests
    {
        [Fact]
        public void OnTheBus_AChannelsStatusValue_IsReadWithThatChannelsRequest()
        {
            // Every read gets the same nine-byte record, and every write is recorded.
            using (var actuator = new ActuatorOnTheBus())
            {
                var mode = actuator.Extension.DeviceInfo.Properties.Single(p => p.Name == "Mode");
                // The operation comes from the factory manager in the extension's scope, asked for
                // the Mode property in its own access mode, as the program would ask for it.
                var operation = actuator.Extension.LifetimeScope.Resolve<IOperationFactoryManager>()
                    .GetOperation(new OperationRequest(mode), mode.PropertiesAccessMode, actuator.Extension.DeviceInfo, false, false);

                // Executed for channel 2 at element 0, it returns a single value, 1, decoded from
                // the canned record.
                Assert.Equal(1, Assert.Single(operation.Execute(actuator, 2, 0)).Value);
                // Exactly one request went out, written at element 0, carrying the channel in its
                // second byte and zero in the other seven bytes.
                Assert.Equal(new[] { "0: 0x50,0x02,0x00,0x00,0x00,0x00,0x00,0x00,0x00" }, actuator.Writes);
            }
        }

        [Fact]
        public void OnTheBus_TheOldPanelsSceneCall_SendsTheSelectedChannelsSceneRequest()
        {
            using (var actuator = new ActuatorOnTheBus())
            {
                // The view model and the connection share the DataExtension resolved from the
                // extension's scope, so the scene picked here is the one the connection writes.
                var scenes = new LanvazaScenesOldViewModel(actuator.Extension.LifetimeScope.Resolve<DataExtension>(), actuator.ConnectionController);
                scenes.SelectedScene = 5;
                // The channel is picked on the connection controller, not on the view model.
                actuator.ConnectionController.SelectedChannel = 2;

                // The write goes by the value's name, and on the bus it becomes channel 2's scene
                // request.
                actuator.ConnectionController.Write.Execute("CallScene");

                // 0x50 is 20 + 60, channel 2's scene number, and 0x04 is scene 5 counted from 0;
                // channel 1 in simulation gets the same bytes with 20 + 30.
                Assert.Equal(new[] { "0: 0x0A,0x50,0x00,0x04,0x00,0x00,0x00" }, actuator.Writes);
            }
        }

        /// <summary>
        /// An actuator on the bus that records the requests written to it and answers every read
        /// with one status record (channel 2 in flap mode), with the program's connection and the
        /// plug-in's description and module joined as the program joins them.
        /// </summary>
        private sealed class ActuatorOnTheBus : IDeviceAccess, ICommunication, IDisposable
        {
            /// <summary>
            /// Supplies the configuration file the settings manager reads; it is released when the
            /// actuator is disposed.
            /// </summary>
            private readonly ApplicationTestFiles _files = new ApplicationTestFiles();

            public ActuatorOnTheBus()
            {
                // The container the extension starts from holds the program's communication module
                // and an error manager that records errors.
                var builder = new ContainerBuilder();
                builder.RegisterModule<CommunicationModule>();
                builder.RegisterInstance(new RecordingErrorManager()).As<IApplicationErrorManager>();
                Extension = new Host(LanvazaJobsTests.Description());
                // The host is initialized with a context around that container; the extension's
                // lifetime scope used above comes from this.
                Extension.Initialize(new lanleLorContext(builder.Build()));

                var extensionsManager = new ExtensionsManager(new ContainerBuilder().Build(), new TestBranding());
                // The manager is given this extension as the matching one, so the connection finds
                // the description and module through it.
                extensionsManager.SetMatchingExtension(Extension);
                var settings = new SettingsManager(_files.ConfigurationFile);
                var eventAggregator = new EventAggregator();
                // This object itself is passed as the controller's communication, so the
                // controller's reads and writes end up in the members below.
                ConnectionController = new ConnectionController(extensionsManager, this, settings, eventAggregator, null,
                    new ConnectionDisconnectTimer(settings, eventAggregator), new RefreshService(), null,
                    new ConnectionsManagerService(settings), null, new DispatcherService(), null);
            }

            public ExtensionBase Extension { get; }

            public ConnectionController ConnectionController { get; }

            /// <summary>
            /// The element each request was written at (the property's first, 0 here) and its bytes.
            /// </summary>
            public List<string> Writes { get; } = new List<string>();

            public void WriteProperty(DeviceInfoProperty property, int channel, byte[] data)
            {
                // Adds each entry under a lock on the list itself, as "element: bytes" in
                // two-digit hex.
                lock (Writes)
                    Writes.Add($"{channel}: " + string.Join(",", data.Select(b => $"0x{b:X2}")));
            }

            /// <summary>
            /// Any property on any channel reads as this one record.
            /// </summary>
            public object ReadPropertyValue(DeviceInfoProperty property, int channel) => new byte[] { 0x50, 2, 0, 0x45, 0, 0x0C, 0, 128, 64 };

            public void Dispose()
            {
                _files.Dispose();
            }

            /// <summary>
            /// Simulation is reported as off and this object hands itself out as the device access,
            /// so requests take the on-the-bus path.
            /// </summary>
            bool ICommunication.SimulationEnabled => false;
            IDeviceAccess ICommunication.DeviceAccess => this;
            void ICommunication.EnableSimulation() => throw new NotSupportedException();
            void ICommunication.DisableSimulation() { }
            Knx.Falcon.IndividualAddress IDeviceAccess.IndividualAddress => null;
            OpenConnectionResult IDeviceAccess.OpenConnection(ConnectionConfiguration connectionConfiguration, string address) => null;
            OpenConnectionResult IDeviceAccess.OpenConnection(IConnectionInterface connectionInterface, string address) => null;
            void IDeviceAccess.CloseConnection() { }
            byte[] IDeviceAccess.ReadProperty(DeviceInfoProperty property, int startIndex, int numberOfElements) => throw new NotSupportedException();
            object IDeviceAccess.ReadPropertyValueFromAllChannels(DeviceInfoProperty property) => throw new NotSupportedException();
            byte[] IDeviceAccess.ReadMemory(uint startAddress, int count) => throw new NotSupportedException();
            bool IDeviceAccess.GetProgrammingMode() => false;
            Knx.Falcon.BusConnectionState IDeviceAccess.TestConnection(Knx.Falcon.ConnectorParameters connectorParameters) => default(Knx.Falcon.BusConnectionState);
            System.Threading.Tasks.Task<TimeSpan> IDeviceAccess.MasterResetAsync(IConnectionInterface connectionInterface, string address) =>
                System.Threading.Tasks.Task.FromResult(TimeSpan.Zero);

            /// <summary>
            /// Holds the description and module where the plug-in's extension would (its class
            /// needs WPF).
            /// </summary>
            private sealed class Host : ExtensionBase
            {
                public Host(DeviceInfo deviceInfo)
                    : base(new TestBranding())
                {
                    DeviceInfo = deviceInfo;
                }

                /// <summary>
                /// Supplies the plug-in's own Autofac module for the extension.
                /// </summary>
                public override Module GetModule() => new LanvazaModule();

                /// <summary>
                /// Nothing to load: the description is handed to the constructor.
                /// </summary>
                public override void Load()
                {
                }
            }
        }
    }
}
