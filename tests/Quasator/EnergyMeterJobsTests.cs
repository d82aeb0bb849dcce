/*
 * Drives the simulated energy meters end to end through SimulatedEnergyMeter. It covers
 * connecting, matching the extension and reading the meter configuration, then each job the device
 * offers: resetting, switching outputs, starting and stopping meters, writing times, durations and
 * limits, and the periodic refreshes. Outcomes are observed in three ways: the names and results
 * of executed operations recorded from the controller, device events collected in blocking
 * collections, and the bytes the simulated device last holds for a switch property. Take waits up
 * to ten seconds per item and returns fewer when none comes, so a missing event fails an assertion
 * rather than blocking. Subscriptions are made before each job starts so no early event is lost.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Extensions;
using lanleLor.Quasator.Model;
using lanleLor.Quasator.Utils;
using lanleLor.Quasator.ViewModels;
using ValueType = lanleLor.Quasator.Model.ValueType;
using Xunit;

namespace Tests.Quasator
{
    public class EnergyMeterJobsTests
    {
        /// <summary>
        /// Both device types share the simulation; only the first has switch outputs.
        /// </summary>
        [Theory]
        [InlineData(QuasatorExtension.DeviceType, typeof(QuasatorExtension), true)]
        [InlineData(EmsExtension.DeviceType, typeof(EmsExtension), false)]
        public void ConnectingToEachSimulatedMeter_FindsItsOneExtension_AndReadsTheMeterConfiguration(ushort deviceType, Type extensionType, bool hasSwitches)
        {
            using (var meter = new SimulatedEnergyMeter(deviceType))
            {
                Assert.Single(meter.ExtensionsManager.LoadedExtensions, extension => extension.DeviceInfo.DeviceType == deviceType);
                Assert.IsType(extensionType, meter.Extension);
                Assert.Equal("1.2", meter.ApplicationVersion);
                // The version just read is also accepted by the extension's own check; the message
                // is discarded.
                Assert.True(meter.Extension.CheckApplicationVersion(meter.ApplicationVersion, out _));
                Assert.Equal(hasSwitches, meter.Device.HasSwitches);
                Assert.Equal(MediationResult.Success, meter.Result.MediationResult);
                Assert.Equal(ExecutionResult.Success, meter.AfterConnectResult);

                var configurations = meter.Device.MeterConfigurations;
                // There is one entry per meter, in the order the device lists them, and the start
                // and stop types pair up by index.
                Assert.Equal(new[] { StartType.Time, StartType.Time, StartType.OneBit, StartType.Time }, configurations.Select(c => c.StartType).ToArray());
                Assert.Equal(new[] { StopType.OneBit, StopType.Duration, StopType.Time, StopType.Limit }, configurations.Select(c => c.StopType).ToArray());
                Assert.All(configurations, c => Assert.True(c.IntermediateMeterIsEnabled));
            }
        }

        [Fact]
        public void ResettingTheMeters_EnablesTheReset_ThenResetsAndDisablesItAgain()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                // Recording starts before the view model is built, so every operation it schedules
                // is captured.
                var executed = meter.RecordExecuted();
                var resetting = new ResetingMetersViewModel(meter.Device);

                resetting.EnableResetCommand.Execute(null);
                Assert.True(resetting.ResetEnabled);
                resetting.ResetMeterCommand.Execute(null);

                Assert.False(resetting.ResetEnabled);
                // Take waits for exactly three names; the disable follows the reset command
                // without any third command being executed here.
                Assert.Equal(new[] { "EnableReset:Success", "ResetMeters:Success", "DisableReset:Success" }, SimulatedEnergyMeter.Take(executed, 3));
            }
        }

        [Fact]
        public void SwitchingAnOutput_WritesTheSwitchOfThatOutput()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                var executed = meter.RecordExecuted();

                meter.Device.SwitchOutput(1, true, data => { });

                // The operation name carries the output index and the requested state.
                Assert.Equal(new[] { "SwitchOutput.1.True:Success" }, SimulatedEnergyMeter.Take(executed, 1));
            }
        }

        /// <summary>
        /// Output n is object 7 + n: On switches it on, Off off. The toggle asks for the state
        /// opposite to the one read (the simulated output A is on, C is off).
        /// </summary>
        [Fact]
        public void SwitchingOn_AndTogglingTheOutputs_DrivesEachToTheAskedState()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                meter.Device.SwitchOutput(1, true, data => { });
                // Output 1 maps to object 8; waiting on the written bytes confirms the switch
                // before the toggles read the state.
                Assert.True(meter.WaitForWritten(8, QuasatorProperties.On));

                // The view model is found by name and created by reflection, with the device as
                // its only argument.
                var type = typeof(IEnergyDevice).Assembly.GetType("lanleLor.Quasator.ViewModels.ResetingMetersAndSwitchingViewModel");
                var switching = Activator.CreateInstance(type, meter.Device);
                meter.Device.ScheduleOverviewDataRefresh();
                // The toggle commands act on the state read from the device, so A must first be
                // read as On; SpinUntil gives up after the shared ten-second wait.
                Assert.True(SpinWait.SpinUntil(() => Equals(type.GetProperty("SwitchAStatus").GetValue(switching), lanleLor.Base.Status.On), SimulatedEnergyMeter.Wait));
                ((ICommand)type.GetProperty("ToggleASwitch").GetValue(switching)).Execute(null);
                ((ICommand)type.GetProperty("ToggleCSwitch").GetValue(switching)).Execute(null);

                // A, object 7, was On and goes Off; C, object 9, was Off and goes On.
                Assert.True(meter.WaitForWritten(7, QuasatorProperties.Off));
                Assert.True(meter.WaitForWritten(9, QuasatorProperties.On));
            }
        }

        /// <summary>
        /// A 1-bit stop writes the stop parameter also of a meter that starts at a time (the total
        /// meter), whose start time stays; the start and stop parameters read them back.
        /// </summary>
        [Fact]
        public void StartingAndStoppingByOneBit_WritesTheStartAndStopBits_AndLeavesTheStartTime()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                var executed = meter.RecordExecuted();
                var parameters = new BlockingCollection<StartOrStopParameters>();
                // The handler is added before any refresh so all eight parameter events are
                // caught.
                meter.Device.StartOrStopParametersReceived += (sender, e) => parameters.Add(e);

                meter.Device.StartMeter(Meter.B);
                meter.Device.StopMeter(Meter.Total);

                // Stopping Total by one bit also executes an operation named
                // StartIntermediateMeter, so both calls appear under that name with their meter.
                Assert.Equal(new[] { "StartIntermediateMeter.B:Success", "StartIntermediateMeter.Total:Success" }, SimulatedEnergyMeter.Take(executed, 2));
                meter.Device.ScheduleOverviewDataRefresh();
                var read = SimulatedEnergyMeter.Take(parameters, 8);
                Assert.Contains(read, p => p.Meter == Meter.B && p.StartOrStop == StartOrStop.Start);
                Assert.Contains(read, p => p.Meter == Meter.Total && p.StartOrStop == StartOrStop.Stop);
                // Total's start time, day 0 at 6:00, is still what the simulated device returns
                // after the stop was written.
                Assert.Contains(read, p => p.Meter == Meter.Total && p.StartOrStop == StartOrStop.Start && p.CurrentTime.Equals(Tuple.Create((byte)0, new TimeSpan(6, 0, 0))));
            }
        }

        /// <summary>
        /// What is written reads back through the meter's own start and stop parameter reads; a
        /// stop time leaves the start as it was.
        /// </summary>
        [Fact]
        public void TimeDurationAndLimit_AreWritten_AndTheStartAndStopParametersReadThemBack()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                var executed = meter.RecordExecuted();
                var parameters = new BlockingCollection<StartOrStopParameters>();
                meter.Device.StartOrStopParametersReceived += (sender, e) => parameters.Add(e);

                // Only the day byte and the time of day come back in the read; the date part of
                // the DateTime is not among the checked values.
                meter.WriteTime(StartOrStop.Start, Meter.A, new DateTime(2026, 1, 5, 6, 45, 0), 3);
                Assert.Equal(new[] { "SetTime.A:Success" }, SimulatedEnergyMeter.Take(executed, 1));
                meter.WriteTime(StartOrStop.Stop, Meter.B, new DateTime(2026, 1, 5, 19, 15, 0), 2);
                Assert.Equal(new[] { "SetTime.B:Success" }, SimulatedEnergyMeter.Take(executed, 1));
                meter.Device.WriteDuration(Meter.A, TimeSpan.FromMinutes(135));
                // The name shows the duration in minutes: 135 for two hours and a quarter.
                Assert.Equal(new[] { "SetDuration.A.To135minutes:Success" }, SimulatedEnergyMeter.Take(executed, 1));
                meter.Device.WriteLimit(Meter.C, 7.25);
                // The expected name is built by interpolation, so 7.25 is formatted in the current
                // culture.
                Assert.Equal(new[] { $"SetStopLimit{Meter.C}To{7.25}kWh:Success" }, SimulatedEnergyMeter.Take(executed, 1));

                meter.Device.ScheduleOverviewDataRefresh();
                // Eight reads are taken after the refresh; each assertion below searches them
                // rather than relying on arrival order.
                var read = SimulatedEnergyMeter.Take(parameters, 8);
                Assert.Contains(read, p => p.Meter == Meter.A && p.StartOrStop == StartOrStop.Start && p.CurrentTime.Equals(Tuple.Create((byte)3, new TimeSpan(6, 45, 0))));
                Assert.Contains(read, p => p.Meter == Meter.A && p.StartOrStop == StartOrStop.Stop && p.Duration == TimeSpan.FromMinutes(135));
                Assert.Contains(read, p => p.Meter == Meter.B && p.StartOrStop == StartOrStop.Stop && p.CurrentTime.Equals(Tuple.Create((byte)2, new TimeSpan(19, 15, 0))));
                // Writing B's stop time brings no start parameter of B among the eight reads.
                Assert.DoesNotContain(read, p => p.Meter == Meter.B && p.StartOrStop == StartOrStop.Start);
                Assert.Contains(read, p => p.Meter == Meter.C && p.StartOrStop == StartOrStop.Stop && p.Limit == 7.25);
            }
        }

        [Fact]
        public void PeriodicRefresh_DecodesTheMetersValuesAndStatusOfTheDevice()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                var device = meter.Device;
                var meterValues = new BlockingCollection<MeterValue>();
                var meterStatuses = new BlockingCollection<MeterStatusAndIntermediateValue>();
                var parameters = new BlockingCollection<StartOrStopParameters>();
                var switches = new BlockingCollection<SwitchStatus>();
                var values = new BlockingCollection<ValueReadEventArgs>();
                var outputs = new BlockingCollection<OutputStatus>();
                var microcontroller = new BlockingCollection<byte[]>();
                device.MeterValueReceived += (sender, e) => meterValues.Add(e);
                device.MeterStatusRecevied += (sender, e) => meterStatuses.Add(e);
                device.StartOrStopParametersReceived += (sender, e) => parameters.Add(e);
                device.SwitchStatusReceived += (sender, e) => switches.Add(e);
                device.ValueRecevied += (sender, e) => values.Add(e);
                device.OutputStatusRecevied += (sender, e) => outputs.Add(e);
                device.MicrocontrollerStatusRecevied += (sender, e) => microcontroller.Add(e);

                // One overview refresh raises several kinds of event; each Take below pulls at
                // most the given count from its own collection.
                device.ScheduleOverviewDataRefresh();
                var total = SimulatedEnergyMeter.Take(meterValues, 8).First(v => v.Index == (byte)Meter.Total);
                // The value is compared to three decimal places.
                Assert.Equal(45.678, total.Value, 3);
                var statusA = SimulatedEnergyMeter.Take(meterStatuses, 8).First(s => s.Index == (byte)Meter.A);
                Assert.True(statusA.IsStarted);
                Assert.Equal(1.0, statusA.IntermediateValue);
                var read = SimulatedEnergyMeter.Take(parameters, 8);
                Assert.Contains(read, p => p.Meter == Meter.A && p.StartOrStop == StartOrStop.Start && p.CurrentTime.Equals(Tuple.Create((byte)1, new TimeSpan(6, 30, 0))));
                Assert.Contains(read, p => p.Meter == Meter.A && p.StartOrStop == StartOrStop.Stop && p.Duration == TimeSpan.FromMinutes(90));
                Assert.Contains(read, p => p.Meter == Meter.C && p.StartOrStop == StartOrStop.Stop && p.Limit == 10);
                // Six switch events are awaited, and the one with index 0 must report on.
                Assert.True(SimulatedEnergyMeter.Take(switches, 6).First(s => s.Index == 0).Status);

                device.ScheduleValuesDataRefresh();
                var voltageB = SimulatedEnergyMeter.Take(values, 40).First(v => v.ValueType == ValueType.Voltage && v.OutputIndex == 1);
                // The expected text formats the float with F3 in the current culture, because the
                // rendered value is compared literally.
                Assert.Equal($"{240.265f:F3} V", voltageB.RenderedValue);

                device.ScheduleStatusRefresh();
                Assert.Equal(1, SimulatedEnergyMeter.Take(outputs, 6).First(o => o.Index == 0).RawData);
                // The single microcontroller payload is decoded as a 1-bit value and must be true.
                Assert.True(DataPointTypesConverter.DecodeB1(SimulatedEnergyMeter.Take(microcontroller, 1).Single(), false));
            }
        }
    }
}
