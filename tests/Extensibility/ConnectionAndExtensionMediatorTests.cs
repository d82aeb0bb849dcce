/*
 * Checks that ConnectionAndExtensionMediator refuses a device and closes its connection, both when
 * the device type has no loaded extension and when the application version is too old for the
 * extension found. Mediate builds a fresh empty container, extensions manager, simulated KNX
 * communication and controller for each call, so the tests share no state. A stub connection
 * controller supplies the device type and application version the mediator works from and records
 * whether it was closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.EventHandlers;
using lanleLor.Base.Interfaces;
using lanleLor.Communication;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Tests.Extensibility
{
    public class ConnectionAndExtensionMediatorTests
    {
        private static async Task<(MediationResultWithDescription Result, DeviceConnection Connection, CommunicationController Controller)> Mediate(ushort deviceType, string applicationVersion)
        {
            // The container is built with no registrations, and the extensions manager is created
            // on it.
            var container = new ContainerBuilder().Build();
            var extensionsManager = ExtensionsManagerTests.CreateManager(container);
            extensionsManager.LoadExtensions();
            // Type and version are preset on the stub, since it has no device to read them from.
            var connection = new DeviceConnection { DeviceType = deviceType, ApplicationVersion = applicationVersion };
            var communication = new KnxCommunication(null, new SimulatedDeviceAccess(extensionsManager));
            communication.EnableSimulation();
            // The same connection instance goes to the controller and to the mediator, so a close
            // made through either one shows in Closed.
            var controller = new CommunicationController(communication, null, null, new EventAggregator(), null, TimeDrivenCommandQueue.Instance, connection);
            var mediator = new ConnectionAndExtensionMediator(new lanleLorContext(container), connection, controller, extensionsManager, new EventAggregator(), null);

            var result = await mediator.MediateConnectionAndExtension("TD/S 2.1");
            return (result, connection, controller);
        }

        [Fact]
        public async Task DeviceOfAnUnknownType_IsNotSupported_AndTheConnectionIsClosed()
        {
            // Type 0x1234 matches no loaded extension, so the mediator stops at the type check.
            var (result, connection, controller) = await Mediate(0x1234, "1.2");

            Assert.Equal(MediationResult.NotSupportedDevice, result.MediationResult);
            Assert.True(connection.Closed);
        }

        [Fact]
        public async Task DeviceWithFirmwareOlderThanTheExtensionNeeds_IsRefused_AndTheConnectionIsClosed()
        {
            // Here the type matches the test extension and only version "1.1" is refused, which
            // keeps the version check apart from the type check in the test above.
            var (result, connection, controller) = await Mediate(TestDeviceExtension.TestDeviceType, "1.1");

            Assert.Equal(MediationResult.DeviceNotSupportedDueToFirmware, result.MediationResult);
            Assert.True(connection.Closed);
        }

        /// <summary>
        /// The connection as the program's connection controller leaves it after opening: the
        /// device type and version it read from the device's application object.
        /// </summary>
        private class DeviceConnection : IConnectionController
        {
            /// <summary>
            /// Closed stays true once set: OpenConnection resets IsConnected but never Closed.
            /// </summary>
            public bool Closed { get; private set; }

            public ushort DeviceType { get; set; }
            public string ApplicationVersion { get; set; }
            public bool DeviceHasAnApplicationObject => true;
            public string DeviceAddress { get; set; }
            public bool IsConnected { get; private set; }

            /// <summary>
            /// Opening always succeeds and reports MediationResult.Success.
            /// </summary>
            public OpenConnectionResult OpenConnection(string address, string connectionName = "")
            {
                IsConnected = true;
                DeviceAddress = address;
                return new OpenConnectionResult { IsConnected = true, OpenConnectionRequesStatus = MediationResult.Success };
            }

            /// <summary>
            /// CloseNotCorrectlyOpenedConnection and ForceImmediateDisconnection both end here, so
            /// Closed becomes true whichever of the three close paths the mediator takes.
            /// </summary>
            public void CloseConnection()
            {
                IsConnected = false;
                Closed = true;
            }

            /// <summary>
            /// None of these events is ever raised, and the members below return null, defaults or
            /// empty results, or do nothing.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            public event EventHandler<ConnectionEstablishedEventArgs> ConnectionEstablished;
            public event EventHandler<ConnectionClosedEventArgs> ConnectionClosed;
            public event EventHandler<bool> WriteModeEnabled;
            public event EventHandler SelectedChannelChanged;
            public string SelectedConnectionName { get; set; }
            public IConnectionInterface SelectedConnectionInterface { get; set; }
            public int SelectedChannel { get; set; }
            public ICommunicationController CommunicationController => null;
            public ConnectionMode ConnectionMode => ConnectionMode.SimulationMode;
            public ICommand Write => null;
            public ICommand CommonWrite => null;
            public void CloseNotCorrectlyOpenedConnection() => CloseConnection();
            public void ReadOnlyMode(bool enable) { }
            public void ChangeCommunicationMedium() { }
            public void RestoreSettings() { }
            public void ForceImmediateDisconnection(string message) => CloseConnection();
            public void RefreshProperties() { }
            public IEnumerable<string> ScanForAvailableDevices() => new string[0];
            public Task<IEnumerable<string>> ScanForAvailableDevicesAsync() => Task.FromResult(ScanForAvailableDevices());
        }
    }
}
