using System;
using System.Collections.Concurrent;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Quasator.Extensions;
using lanleLor.Quasator.Model;
using lanleLor.Quasator.ViewModels;
using ValueType = lanleLor.Quasator.Model.ValueType;
using Xunit;

namespace Tests.Quasator
{
    public class EnergyMeterJobsTests
    {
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
                Assert.True(meter.Extension.CheckApplicationVersion(meter.ApplicationVersion, out _));
                Assert.Equal(hasSwitches, meter.Device.HasSwitches);

                Assert.Equal(ExecutionResult.Success, meter.ReadInitially());

                var configurations = meter.Device.MeterConfigurations;
                Assert.Equal(new[] { StartType.OneBit, StartType.Time, StartType.OneBit, StartType.Time }, configurations.Select(c => c.StartType).ToArray());
                Assert.Equal(new[] { StopType.OneBit, StopType.Duration, StopType.OneBit, StopType.Limit }, configurations.Select(c => c.StopType).ToArray());
                Assert.All(configurations, c => Assert.True(c.IntermediateMeterIsEnabled));
            }
        }

        [Fact]
        public void ResettingTheMeters_EnablesTheReset_ThenResetsAndDisablesItAgain()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                meter.ReadInitially();
                var executed = meter.RecordExecuted();
                var resetting = new ResetingMetersViewModel(meter.Device);

                resetting.EnableResetCommand.Execute(null);
                Assert.True(resetting.ResetEnabled);
                resetting.ResetMeterCommand.Execute(null);

                Assert.False(resetting.ResetEnabled);
                Assert.Equal(new[] { "EnableReset:Success", "ResetMeters:Success", "DisableReset:Success" }, SimulatedEnergyMeter.Take(executed, 3));
            }
        }

        [Fact]
        public void SwitchingAnOutput_WritesTheSwitchOfThatOutput()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                meter.ReadInitially();
                var executed = meter.RecordExecuted();

                meter.Device.SwitchOutput(1, true, data => { });

                Assert.Equal(new[] { "SwitchOutput.1.True:Success" }, SimulatedEnergyMeter.Take(executed, 1));
            }
        }

        [Fact]
        public void StartingAndStoppingAMeterStartedByOneBit_WritesItsStartAndStopBits()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                meter.ReadInitially();
                var executed = meter.RecordExecuted();

                meter.Device.StartMeter(Meter.Total);
                meter.Device.StopMeter(Meter.Total);

                Assert.Equal(new[] { "StartIntermediateMeter.Total:Success", "StartIntermediateMeter.Total:Success" }, SimulatedEnergyMeter.Take(executed, 2));
            }
        }

        /// <summary>
        /// The device keeps what is written where the start and stop parameters are read (the
        /// simulated device under the meter's object), so the written bytes must decode to the
        /// values given.
        /// </summary>
        [Fact]
        public void TimeDurationAndLimit_AreWrittenAsTheStartAndStopParametersAreReadBack()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                meter.ReadInitially();
                var executed = meter.RecordExecuted();
                var configurations = meter.Device.MeterConfigurations;
                var simulated = meter.Extension.SimulatedDevice;

                meter.Device.WriteTime(Meter.A, new DateTime(2026, 1, 5, 6, 45, 0), 3);
                Assert.Equal(new[] { "SetTime.A:Success" }, SimulatedEnergyMeter.Take(executed, 1));
                var time = new StartOrStopParameters(StartOrStop.Start, Meter.A, configurations[1], (byte[])simulated.Read("Obj7.Prop206"));
                Assert.Equal(Tuple.Create((byte)3, new TimeSpan(6, 45, 0)), time.CurrentTime);

                meter.Device.WriteDuration(Meter.A, TimeSpan.FromMinutes(300));
                Assert.Equal(new[] { "SetDuration.A.To300minutes:Success" }, SimulatedEnergyMeter.Take(executed, 1));
                var duration = new StartOrStopParameters(StartOrStop.Stop, Meter.A, configurations[1], (byte[])simulated.Read("Obj7.Prop206"));
                Assert.Equal(TimeSpan.FromMinutes(300), duration.Duration);

                meter.Device.WriteLimit(Meter.C, 12.5);
                Assert.Equal(new[] { $"SetStopLimit{Meter.C}To{12.5}kWh:Success" }, SimulatedEnergyMeter.Take(executed, 1));
                var limit = new StartOrStopParameters(StartOrStop.Stop, Meter.C, configurations[3], (byte[])simulated.Read("Obj9.Prop206"));
                Assert.Equal(12.5, limit.Limit);
            }
        }

        [Fact]
        public void PeriodicRefresh_DecodesTheMetersValuesAndStatusOfTheDevice()
        {
            using (var meter = new SimulatedEnergyMeter(QuasatorExtension.DeviceType))
            {
                meter.ReadInitially();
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

                device.ScheduleOverviewDataRefresh();
                var total = SimulatedEnergyMeter.Take(meterValues, 8).First(v => v.Index == (byte)Meter.Total);
                Assert.Equal(45.678, total.Value, 3);
                var statusA = SimulatedEnergyMeter.Take(meterStatuses, 8).First(s => s.Index == (byte)Meter.A);
                Assert.True(statusA.IsStarted);
                Assert.Equal(1.0, statusA.IntermediateValue);
                var read = SimulatedEnergyMeter.Take(parameters, 8);
                Assert.Contains(read, p => p.Meter == Meter.A && p.StartOrStop == StartOrStop.Start && p.CurrentTime.Equals(Tuple.Create((byte)1, new TimeSpan(6, 30, 0))));
                Assert.Contains(read, p => p.Meter == Meter.A && p.StartOrStop == StartOrStop.Stop && p.Duration == TimeSpan.FromMinutes(90));
                Assert.Contains(read, p => p.Meter == Meter.C && p.StartOrStop == StartOrStop.Stop && p.Limit == 10);
                Assert.True(SimulatedEnergyMeter.Take(switches, 6).First(s => s.Index == 0).Status);

                device.ScheduleValuesDataRefresh();
                var voltageB = SimulatedEnergyMeter.Take(values, 40).First(v => v.ValueType == ValueType.Voltage && v.OutputIndex == 1);
                Assert.Equal($"{240.265f:F3} V", voltageB.RenderedValue);

                device.ScheduleStatusRefresh();
                Assert.Equal(1, SimulatedEnergyMeter.Take(outputs, 6).First(o => o.Index == 0).RawData);
                Assert.True(DataPointTypesConverter.DecodeB1(SimulatedEnergyMeter.Take(microcontroller, 1).Single(), false));
            }
        }
    }
}
