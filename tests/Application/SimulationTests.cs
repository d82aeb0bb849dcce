using System.Linq;
using Autofac;
using lanleLor.Application.lanleLorObjects;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication;
using lanleLor.Configuration;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Tests.Core;
using Tests.Extensibility;
using Xunit;

namespace Tests.Application
{
    public class SimulationTests
    {
        /// <summary>
        /// The extensions as the welcome screen leaves them: loaded, the test device's put into
        /// simulation mode, the simulated devices registered for the simulation tab; the address is
        /// the one the user picks there, the test device's.
        /// </summary>
        internal static string RegisterSimulatedDevices(IExtensionsManager extensionsManager, IRegisteredSimulatedDevices registeredSimulatedDevices)
        {
            extensionsManager.LoadExtensions();
            var testDeviceExtension = extensionsManager.LoadedExtensions.OfType<TestDeviceExtension>().Single();
            testDeviceExtension.InitializeSimulationMode();
            registeredSimulatedDevices.RegisterSimulatedDevices(extensionsManager.LoadedExtensions);

            var testDevice = testDeviceExtension.SimulatedDevice;
            return registeredSimulatedDevices.SimulatedDevicesGroups
                .Single(group => group.Group == (testDevice.ProductRange ?? string.Empty))
                .Devices.Single(address => address == testDevice.Address);
        }

        [Fact]
        public void ChoosingASimulatedDevice_OpensItsConnection_AndReadsTheDeviceTypeOfItsExtension()
        {
            using (var files = new ApplicationTestFiles())
            {
                var settings = new SettingsManager(files.ConfigurationFile);
                var eventAggregator = new EventAggregator();
                var extensionsManager = ExtensionsManagerTests.CreateManager(new ContainerBuilder().Build());
                var address = RegisterSimulatedDevices(extensionsManager, new RegisteredSimulatedDevices());
                var communication = new KnxCommunication(new Falcon5DeviceAccess(), new SimulatedDeviceAccess(extensionsManager));
                var simulationMode = new SimulationMode(communication);
                var connectionController = new ConnectionController(extensionsManager, communication, settings, eventAggregator, null,
                    new ConnectionDisconnectTimer(settings, eventAggregator), new RefreshService(), simulationMode,
                    new ConnectionsManagerService(settings), null, new DispatcherService(),
                    new CommunicationController(communication, null, null, eventAggregator, null, TimeDrivenCommandQueue.Instance, null));

                simulationMode.SelectedDevice = address;
                simulationMode.Enable();
                var result = connectionController.OpenConnection(address);

                Assert.Equal(MediationResult.Success, result.OpenConnectionRequesStatus);
                Assert.True(connectionController.IsConnected);
                Assert.Equal(ConnectionMode.SimulationMode, connectionController.ConnectionMode);
                Assert.Equal(TestDeviceExtension.TestDeviceType, connectionController.DeviceType);
                Assert.IsType<TestDeviceExtension>(extensionsManager.SetMatchingExtension(connectionController.DeviceType));
            }
        }

        /// <summary>
        /// The whole connect chain as the program builds it; its progress screen needs WPF.
        /// </summary>
        [WindowsPresentationFact]
        public void ChoosingASimulatedDevice_ConnectsThroughTheMediator_AndLoadsTheExtension()
        {
            using (var files = new ApplicationTestFiles())
            {
                ServiceLocator.Configure(new SettingsManager(files.ConfigurationFile), new TestBranding());
                var container = ServiceLocator.Context;
                var extensionsManager = container.Resolve<ExtensionsManager>();
                var address = RegisterSimulatedDevices(extensionsManager, container.Resolve<IRegisteredSimulatedDevices>());
                var simulationMode = container.Resolve<ISimulationMode>();
                simulationMode.SelectedDevice = address;
                simulationMode.Enable();

                var result = container.Resolve<IConnectionAndExtensionMediator>().MediateConnectionAndExtension(address).Result;

                Assert.Equal(MediationResult.Success, result.MediationResult);
                var extension = Assert.IsType<TestDeviceExtension>(extensionsManager.CurrentlyLoadedExtension);
                Assert.NotNull(extension.LoadedDevice);
                Assert.True(container.Resolve<IConnectionController>().IsConnected);
            }
        }
    }
}
