using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Autofac.Core;
using lanleLor.Aax.Extensions;
using lanleLor.Aax.Model;
using lanleLor.Aax.ViewModels;
using lanleLor.Aax.ViewModels.Outputs;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using Xunit;

namespace Tests.Aax
{
    public class AaxJobsTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Load then shows the view model the extension's module gives for the device: the
        /// actuator's own class, which the view's template names (the view model holds WPF types).
        /// </summary>
        [Theory]
        [InlineData(Aaa212Extension.DeviceType, typeof(Aaa212Extension), DeviceType.AAA, 2, typeof(AaaExtensionViewModel))]
        [InlineData(Aas412Extension.DeviceType, typeof(Aas412Extension), DeviceType.AAS, 4, typeof(AasExtensionViewModel))]
        public void ConnectingToTheSimulatedActuator_FindsItsOneExtension_ReadsTheConfigurationOfEachOutput_AndGivesItsOwnViewModel(ushort deviceType, Type extensionType, DeviceType actuator, int outputs, Type viewModel)
        {
            using (var aax = new SimulatedAax(deviceType))
            {
                Assert.IsType(extensionType, Assert.Single(aax.ExtensionsManager.LoadedExtensions, extension => extension.DeviceInfo.DeviceType == deviceType));
                var shown = new TypedService(typeof(AaxExtensionViewModel<>).MakeGenericType(aax.Device.GetType()));
                Assert.True(((ExtensionBase)aax.Extension).LifetimeScope.ComponentRegistry.TryGetRegistration(shown, out var registration));
                Assert.Equal(viewModel, registration.Activator.LimitType);
                Assert.NotNull(aax.Extension.SimulatedDevice);
                Assert.Equal(actuator, aax.Device.DeviceType);

                Assert.Equal(MediationResult.Success, aax.Result.MediationResult);
                Assert.Equal(ExecutionResult.Success, aax.AfterConnectResult);

                Assert.Equal(outputs, aax.Device.ReadConfigOverview.NumberOfChannelInstances);
                Assert.Equal(outputs, aax.Device.ChannelsConfigurations.Count());
                Assert.Equal(outputs, aax.Device.SceneConfigs.Count());
                Assert.Equal(SignalType.Signal010V, aax.Device.GetOutputType(0));
                Assert.Equal(SignalType.Signal110V, aax.Device.GetOutputType(1));
                Assert.True(aax.Device.ReadConfigOverview.CheckIsScenesIstanceIsInUse(0));
            }
        }

        [Fact]
        public void OverviewRefresh_ShowsTheValueOfEachOutput_AndReportsItsFailure()
        {
            using (var aax = new SimulatedAax(Aas412Extension.DeviceType))
            {
                // Output B reports a short circuit.
                aax.Extension.SimulatedDevice.Write(new DeviceInfoProperty { Name = "Ch1.RdStateData" }, 0, new byte[] { 0x91, 0x01, 0x04, 0x00, 0x00, 0x00, 0x00, 0x00 });
                var overview = Enumerable.Range(0, 4).Select(output => new SimpleOutputViewModel(output, aax.Device.GetOutputType(output), aax.Device)).ToArray();
                var failures = new ConcurrentDictionary<byte, Failure>();
                var valuesShown = new CountdownEvent(2 * 4);
                aax.Device.ChannelDataUpdatedEvent += (sender, e) =>
                {
                    overview[e.Data.ChannelIndex].Update(e.Data);
                    if (!valuesShown.IsSet)
                        valuesShown.Signal();
                };
                aax.Device.StateDataUpdatedEvent += (sender, e) => failures[e.Data.ChannelIndex] = e.Data.Failure;

                aax.Device.ScheduleCyclicRefreshOfGeneralData();

                // Every output's data is read again and again.
                Assert.True(valuesShown.Wait(Wait));
                Assert.Equal($"{0.706:F1} V", overview[0].Properties.Value);
                Assert.Equal($"{0.0:F1} V", overview[1].Properties.Value);
                Assert.Equal(Failure.ShortCircuit, failures[1]);
                Assert.Equal(Failure.None, failures[0]);
            }
        }

        [Fact]
        public void OutputCommands_RecallAndStoreScenes_AndSetAndResetThePhysicalAndInputValue_OnTheDevice()
        {
            using (var aax = new SimulatedAax(Aaa212Extension.DeviceType))
            {

                aax.Device.RecallScene(0, 2);
                Assert.Equal(new[] { "Ch0.Recall.2:Success" }, aax.TakeExecuted(1));
                Assert.Equal(new byte[] { 0x10, 0x20, 0x01 }, aax.Written(5, 0xC9));

                aax.Device.SetSceneValue(0, 2);
                Assert.Equal(new[] { "Ch32.SetInternalValue.SetSceneValueCmdId:Success" }, aax.TakeExecuted(1));
                Assert.Equal(new byte[] { 0x32, 0x23, 0x20, 0x01 }, aax.Written(5, 0xCA));

                aax.Device.SetPhysicalValue(5.0, 0);
                aax.TakeExecuted(1);
                Assert.Equal(new byte[] { 0x32, 0x0B, 0x00, 0x02, 0x88, 0x13, 0x00, 0x00 }, aax.Written(5, 0xCA));

                aax.Device.ResetPhysicalValue(0);
                aax.TakeExecuted(1);
                Assert.Equal(new byte[] { 0x32, 0x0B, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }, aax.Written(5, 0xCA));

                // Output B's input object is a 32-bit float.
                aax.Device.SetInputValue(2.5, 1);
                Assert.Equal(new[] { "Ch1.SetInternalValue.SetInputValueCmdId:Success" }, aax.TakeExecuted(1));
                Assert.Equal(new byte[] { 0x32, 0x0A, 0x01, 0x02 }.Concat(BitConverter.GetBytes(2.5f)), aax.Written(5, 0xCA));

                aax.Device.ResetInputValue(1);
                aax.TakeExecuted(1);
                Assert.Equal(new byte[] { 0x32, 0x0A, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00 }, aax.Written(5, 0xCA));
            }
        }

        [Fact]
        public void OutputTabRefresh_PollsThatOutputOnly_AndReadsItsAssignedScenesOnce()
        {
            using (var aax = new SimulatedAax(Aas412Extension.DeviceType))
            {
                var scenes = new ConcurrentDictionary<byte, RdSceneData>();
                aax.Device.SceneDataUpdatedEvent += (sender, e) => scenes[e.Data.AssignedScene] = e.Data;

                aax.Device.ScheduleCyclicRefreshOfOutputChannelData(0);

                var executed = aax.TakeExecuted(20);
                Assert.All(executed, name => Assert.EndsWith(":Success", name));
                Assert.Equal(new[] { "Ch0.Read.1", "Ch0.Read.10", "Ch0.Read.2", "Ch0.Read.3", "Ch0.Read.4", "Ch0.Read.5", "Ch0.Read.6", "Ch0.Read.9" },
                    executed.Where(name => name.StartsWith("Ch0.Read.")).Select(name => name.Split(':')[0]).Distinct().OrderBy(name => name, StringComparer.Ordinal));
                Assert.True(executed.Count(name => name.StartsWith("Ch0.RdChData")) >= 2);
                Assert.DoesNotContain(executed, name => name.StartsWith("Ch1."));
                Assert.Equal(8, scenes.Count);
                Assert.Equal(0, scenes[0x16].ChannelNumber);
                Assert.Equal(50, scenes[0x16].AssignedValueForScene);
            }
        }
    }
}
