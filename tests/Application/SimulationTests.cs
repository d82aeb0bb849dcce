using System.Linq;
using System.Threading.Tasks;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Configuration;
using lanleLor.Extensibility;
using Tests.Core;
using Tests.Extensibility;
using Xunit;

namespace Tests.Application
{
    public class SimulationTests
    {
        /// <summary>
        /// With no bus connection configured, a device picked in the simulation list connects
        /// through the mediator: the connection reads its type and a version its extension
        /// accepts, the after-connect reads succeed, and disconnecting unloads the extension.
        /// </summary>
        [Theory]
        [InlineData("", "TD/S 2.1", typeof(TestDeviceExtension))]
        [InlineData("LR/S", "LR/S2.16.1", typeof(Extension.Talmevio.Extensions.Talmevio2Extension))]
        [InlineData("WZ/S", "WZ/S", typeof(lanleLor.Wzs.WzsExtension))]
        [InlineData("AE/S", "AE/S", typeof(lanleLor.Aes.AesExtension))]
        public async Task ChoosingASimulatedDevice_ConnectsThroughTheMediator_ReadsAfterConnecting_AndDisconnects(string group, string address, System.Type extensionType)
        {
            using (var program = new SimulatedProgram())
            {
                Assert.Null(program.ConnectionController.SelectedConnectionInterface);

                var result = await program.Connect(group, address);

                Assert.Equal(MediationResult.Success, result.MediationResult);
                Assert.Equal(ConnectionMode.SimulationMode, program.ConnectionController.ConnectionMode);
                var extension = program.Extension;
                Assert.IsType(extensionType, extension);
                Assert.Equal(program.Extension.DeviceInfo.DeviceType, program.ConnectionController.DeviceType);
                Assert.Equal(ExecutionResult.Success, program.AfterConnectResult);
                Assert.NotEmpty(program.AfterConnectOperations);
                Assert.All(program.AfterConnectOperations, executed => Assert.Equal(ExecutionResult.Success, executed.ExecutionResult));

                program.ConnectionController.CloseConnection();
                Assert.False(program.ConnectionController.IsConnected);
                Assert.Null(program.Extension);
                Assert.Null(((ExtensionBase)extension).ViewModel);
            }
        }

        /// <summary>
        /// The simulated device answers the version the extension needs at least (DLR/A: 1.4,
        /// registered as 1.0); on a bus the check still refuses an older device. Where WPF is
        /// missing, DLR/A's module (its view models) stops the mediator after the check.
        /// </summary>
        [Fact]
        public async Task ASimulatedDeviceRegisteredBelowItsExtensionsMinimum_AnswersTheMinimum_WhichTheCheckAccepts()
        {
            using (var program = new SimulatedProgram())
            {
                var result = await program.Connect("DLR/A", "DLR/A4.8.1.1");

                Assert.Equal("1.4", program.ConnectionController.ApplicationVersion);
                Assert.True(program.Extension.CheckApplicationVersion(program.ConnectionController.ApplicationVersion, out _));
                Assert.False(program.Extension.CheckApplicationVersion("1.3", out _));
                Assert.True(program.StoppedAtWpf != null || result.MediationResult == MediationResult.Success);
            }
        }

        /// <summary>
        /// The switch actuators' extensions take the host's message box service (a WPF type), so
        /// they join the simulation list only where WPF is.
        /// </summary>
        [WindowsPresentationFact]
        public async Task SwitchActuatorsFromTheSimulationList_Connect()
        {
            foreach (var type in new[] { "Sas4622Extension", "Sahs81071Extension" })
            {
                using (var program = new SimulatedProgram())
                {
                    var simulated = program.ExtensionsManager.LoadedExtensions.Single(e => e.GetType().Name == type).SimulatedDevice;
                    var result = await program.Connect(simulated.ProductRange, simulated.Address);
                    Assert.Equal(MediationResult.Success, result.MediationResult);
                }
            }
        }

        /// <summary>
        /// The whole container as the program builds it; its panels need WPF.
        /// </summary>
        [WindowsPresentationFact]
        public void TheProgramsContainer_ConnectsASimulatedDevice()
        {
            using (var files = new ApplicationTestFiles())
            {
                ServiceLocator.Configure(new SettingsManager(files.ConfigurationFile), new TestBranding());
                var container = ServiceLocator.Context;
                var extensionsManager = Autofac.ResolutionExtensions.Resolve<ExtensionsManager>(container);
                extensionsManager.LoadExtensions();
                foreach (var extension in extensionsManager.LoadedExtensions)
                    extension.InitializeSimulationMode();
                Autofac.ResolutionExtensions.Resolve<lanleLor.Base.Interfaces.IRegisteredSimulatedDevices>(container).RegisterSimulatedDevices(extensionsManager.LoadedExtensions);
                var simulationMode = Autofac.ResolutionExtensions.Resolve<lanleLor.Base.Interfaces.ISimulationMode>(container);
                simulationMode.SelectedDevice = "TD/S 2.1";
                simulationMode.Enable();

                var result = Autofac.ResolutionExtensions.Resolve<lanleLor.Base.Interfaces.IConnectionAndExtensionMediator>(container).MediateConnectionAndExtension("TD/S 2.1").Result;

                Assert.Equal(MediationResult.Success, result.MediationResult);
                Assert.NotNull(Assert.IsType<TestDeviceExtension>(extensionsManager.CurrentlyLoadedExtension).LoadedDevice);
            }
        }
    }
}
