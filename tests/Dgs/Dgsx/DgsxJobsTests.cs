/*
 * The DGS/x gateways connected from the simulation list (GatewayFixture): one extension per device type
 * and its after-connect reads, the detail, staircase, slave, operating hours, burn-in, colour and emergency
 * commands as the execute frames they write to the gateway's function property (object 7, property 201),
 * the emergency row's test commands following the read/write switch, the reads of an overview row's refresh
 * and of the details tab, the colour of the item picked there, and the names of the groups and ballasts the
 * report reads.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using Autofac;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.Model.Configuration;
using Extension.Dali.Reports.Generators;
using Extension.Dgsx.Interfaces;
using Extension.Dgsx.ViewModels.PureViewModels;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Tests.Dgsx
{
    public class DgsxJobsTests
    {
        [Theory]
        [InlineData((ushort)0xA09A, 1)]
        [InlineData((ushort)0xA09B, 2)]
        public void EachDeviceType_HasOneExtension_WhoseSimulatedDeviceAnswersTheInitialReads(ushort deviceType, int outputs)
        {
            using (var fixture = new Dgs.GatewayFixture(deviceType))
            {
                Assert.Single(fixture.ExtensionsManager.LoadedExtensions, e => e.DeviceInfo.DeviceType == deviceType);
                var device = (IDgsxDevice)fixture.Device;
                Assert.Equal(outputs, device.NumberOfDaliOutputs);

                Assert.Equal(60, device.Outputs.First().UsedAddresses.UsedDevicesIds.Count);
            }
        }

        [Fact]
        public void TwoOutputModel_IsNotOfferedUnderTheComBranding()
        {
            using (var fixture = new Dgs.GatewayFixture(0xA09B, BrandingMode.Com))
            {
                Assert.Null(fixture.Extension);
                Assert.Contains(fixture.ExtensionsManager.LoadedExtensions, e => e.DeviceInfo.DeviceType == 0xA09A);
            }
        }

        [Fact]
        public void DetailCommands_AreWrittenAsExecuteFramesOfTheSelectedItem()
        {
            using (var fixture = new Dgs.GatewayFixture(0xA09B))
            {
                var device = (IDgsxDevice)fixture.Device;
                void Expect(byte[] frame) => Dgs.GatewayFixture.WaitUntil(() => fixture.Read("Obj7.Prop201") is byte[] written && written.SequenceEqual(frame));

                device.ToggleBurnIn(1, 3, GroupOrDevice.Group, true);
                Expect(new byte[] { DaliRequestCreator.ExecuteCommand, (byte)Command.ActivateBurnIn, 1, 0x83, 1 });
                device.SetOperatigHours(0, 5, GroupOrDevice.Device, 0x0102);
                Expect(new byte[] { DaliRequestCreator.ExecuteCommand, (byte)Command.SetOperatingHours, 0, 5, 1, 2 });
                device.ToggleStaircaseFunction(0, 2, false);
                Expect(new byte[] { DaliRequestCreator.ExecuteCommand, (byte)Command.StairControl, 0, 0x82, 0 });
                device.ToggleAdditionalFunction(0, 4, GroupOrDevice.Device, true);
                Expect(new byte[] { DaliRequestCreator.ExecuteCommand, (byte)Command.FunctionControl, 0, 4, 1 });
                device.SetColorValue(0, 1, GroupOrDevice.Group, ColorType.WhiteAndRgbW, new byte[] { 10, 20, 30, 40 });
                Expect(new byte[] { DaliRequestCreator.ExecuteCommand, (byte)Command.SetColorStatus, 0, 0x81, (byte)ColorType.WhiteAndRgbW, 10, 20, 30, 40 });
                device.TriggerEmergencyTest(1, 7, EmergencyTestType.FunctionTest);
                Dgs.GatewayFixture.WaitUntil(() => fixture.Read("Obj7.Prop201") is byte[] written && written[1] == (byte)Command.TriggerEmergencyTest && written[2] == 1 && written[3] == 7);
            }
        }

        /// <summary>
        /// The details tab's staircase and slave commands follow the read/write switch for as long as the tab
        /// lives, also after a garbage collection.
        /// </summary>
        [Fact]
        public void DetailsTab_AdditionalFunctionCommands_AreDisabledBySwitchingToRead_AfterAGarbageCollection()
        {
            using (var fixture = new Dgs.GatewayFixture(0xA09A))
            {
                var scope = ((ExtensionBase)fixture.Extension).LifetimeScope;
                var eventAggregator = scope.Resolve<IEventAggregator>();
                var viewModel = CreateAdditionalFunctionViewModel(fixture, eventAggregator, scope.Resolve<IDispatcherService>());

                GC.Collect();
                GC.WaitForPendingFinalizers();
                eventAggregator.GetEvent<SwitchToReadWriteEvent>().Publish(true);

                Assert.False(viewModel.ActivateStaircase.CanExecute(null));
                Assert.False(viewModel.DeactivateSlave.CanExecute(null));
            }
        }

        /// <summary>
        /// An emergency ballast's row, made while the program reads only, offers its test once the user switches to
        /// read/write (its last test allows one), and no more when switching back.
        /// </summary>
        [Fact]
        public void EmergencyRow_TestCommand_FollowsTheReadWriteSwitch()
        {
            using (var fixture = new Dgs.GatewayFixture(0xA09A))
            {
                var scope = ((ExtensionBase)fixture.Extension).LifetimeScope;
                var eventAggregator = scope.Resolve<IEventAggregator>();
                var row = new EmergencyDeviceRowViewModel(0, 3, (IDgsxDevice)fixture.Device, eventAggregator, scope.Resolve<IDispatcherService>(), false)
                {
                    LastTestStatus = EmergencyTestStatus.PerformPossible
                };

                eventAggregator.GetEvent<SwitchToReadWriteEvent>().Publish(false);
                Assert.True(row.TriggerTestCommand.CanExecute(EmergencyTestType.FunctionTest));
                eventAggregator.GetEvent<SwitchToReadWriteEvent>().Publish(true);
                Assert.False(row.TriggerTestCommand.CanExecute(EmergencyTestType.FunctionTest));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AdditionalFunctionViewModel CreateAdditionalFunctionViewModel(Dgs.GatewayFixture fixture, IEventAggregator eventAggregator, IDispatcherService dispatcherService)
        {
            return new AdditionalFunctionViewModel(0, (IDaliDevice)fixture.Device, eventAggregator, dispatcherService);
        }

        [Fact]
        public void OverviewRefresh_ReadsTheLevelAndStatusOfTheRowsBallastAtOnce()
        {
            using (var fixture = new Dgs.GatewayFixture(0xA09A))
            {
                var device = (IDgsxDevice)fixture.Device;
                LevelsEventsArgs levels = null;
                StatusesEventArgs statuses = null;
                device.LevelsRead += (sender, e) => levels = e;
                device.DeviceStatusRead += (sender, e) => statuses = e;

                device.ImmediatelyRefreshDeviceProperties(0, 5);

                Dgs.GatewayFixture.WaitUntil(() => levels != null && statuses != null);
                Assert.Equal(GroupOrDevice.Device, levels.GroupOrDevice);
            }
        }

        [Fact]
        public void DetailsTab_ReadsTheStatusesAndTheTimersOfTheSelectedBallast()
        {
            using (var fixture = new Dgs.GatewayFixture(0xA09A))
            {
                var device = (IDgsxDevice)fixture.Device;
                TimersEventArgs timers = null;
                var statuses = 0;
                device.TimersRead += (sender, e) => timers = e;
                device.DeviceStatusRead += (sender, e) => statuses++;

                device.ScheduleCyclicRefreshDetailedDeviceData(0, 5);

                Dgs.GatewayFixture.WaitUntil(() => timers != null && statuses > 0);
                Assert.Equal(5, timers.ItemIndex);
                Assert.Equal(6, timers.OperatingHours);
            }
        }

        /// <summary>
        /// The report reads the names of the groups and ballasts enabled in ETS (here all groups and ballasts 33-40)
        /// from the gateway into their configurations, where the tabs and the report take them from (GetName); reading
        /// the configurations again leaves them enabled.
        /// </summary>
        [Fact]
        public void Report_ReadsTheNamesOfTheGroupsAndBallastsFromTheGateway()
        {
            using (var fixture = new Dgs.GatewayFixture(0xA09A))
            {
                var device = (IDgsxDevice)fixture.Device;
                new TxtReportGenerator("DgsxReportTest").MakeSureAllDataIsAvailable((IReportableDaliDevice)device);

                Assert.Equal("Room 1", device.GetName(0, 0, GroupOrDevice.Group));
                Assert.Equal("Lamp 33", device.GetName(0, 32, GroupOrDevice.Device));
            }
        }

        /// <summary>
        /// The details tab reads the colour configuration and status of the item picked (group 2, ballast 5), which
        /// land on that item; the colour control then writes a colour of the item's colour type to it
        /// (ColorControlViewModel.SetColorLogic, a WPF type: white 0 for a white and RGB item).
        /// </summary>
        [Fact]
        public void DetailsTab_ColourOfGroup2AndBallast5_IsReadFromAndWrittenToThem()
        {
            using (var fixture = new Dgs.GatewayFixture(0xA09A))
            {
                var device = (IDgsxDevice)fixture.Device;
                var done = new ConcurrentQueue<string>();
                fixture.Controller.OperationExecuted += (sender, e) =>
                {
                    if (e.ExecutionResult == ExecutionResult.Success)
                        done.Enqueue(e.Operation.Name);
                };
                var output = device.Outputs.First();
                foreach (var (index, groupOrDevice) in new[] { ((byte)1, GroupOrDevice.Group), ((byte)5, GroupOrDevice.Device) })
                {
                    var configuration = groupOrDevice == GroupOrDevice.Group ? output.DaliGroups.ElementAt(index).GroupConfiguration : (ConfigurationBase)output.SlavesConfigurations.ElementAt(index);
                    if (groupOrDevice == GroupOrDevice.Group)
                        device.ScheduleCyclicRefreshDetailedGroupData(0, index);
                    else
                        device.ScheduleCyclicRefreshDetailedDeviceData(0, index);
                    Dgs.GatewayFixture.WaitUntil(() => configuration.ColorConfig?.Colors.Length > 0);
                    Assert.Equal(ColorType.WhiteAndRgb, configuration.ColorConfig.ColorType);

                    device.SetColorValue(0, index, groupOrDevice, configuration.ColorConfig.ColorType, new byte[] { 10, 20, 30, 0 });
                    Dgs.GatewayFixture.WaitUntil(() => done.Contains($"Write.{Command.SetColorStatus.CreatePropertyName(0, index, groupOrDevice)}"));
                }

                Assert.Null(output.SlavesConfigurations.ElementAt(1).ColorConfig);
            }
        }
    }
}
