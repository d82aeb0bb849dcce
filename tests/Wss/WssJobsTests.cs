/*
 * Checks the WS/S extension end to end in simulation: a SimulatedWss connects, and the tests
 * inspect the input, calculator and logic configurations that the after-connect reads produced.
 * Other tests trigger the refreshes that entering a tab schedules, then wait up to ten seconds on
 * the device's data events through ManualResetEventSlim gates set by event handlers. ShownValue
 * repeats the tab's decode-then-scale step, so expected numbers are the values a user would see.
 * One theory rewrites input d's configuration and data in the simulated device before connecting,
 * so that the after-connect reads pick the rewrite up. The last test builds the other-sensors view
 * model straight from the connected device.
 */
using System;
using System.Linq;
using System.Threading;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Wss;
using lanleLor.Wss.Model;
using Xunit;

namespace Tests.Wss
{
    public class WssJobsTests
    {
        /// <summary>
        /// This is the one timeout for every event wait. Wait returns false on timeout, so
        /// Assert.True fails instead of hanging.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// What an input tab shows of its input's data (ChannelViewModelBase.ApplyChannelData):
        /// the value decoded by the input's data type, then scaled.
        /// </summary>
        private static float ShownValue(IWssDevice device, ChannelData data)
        {
            // The channel number is used as a position in ChannelsConfigurations, so inputs are
            // numbered from 0.
            var configuration = device.ChannelsConfigurations.ElementAt(data.Channel);
            // The raw object bytes are decoded by the input's configured data type first; only
            // then are they scaled for that channel.
            var value = device.ConversionService.ConvertBytesToValue(data.ObjectValue, configuration.ObjectDataType);
            return Convert.ToSingle(device.ScallingService.ScaleChannelValue(data.Channel, value, configuration));
        }

        [Fact]
        public void ConnectingToTheSimulatedWss_ReadsTheInputs_ThresholdsCalculatorsAndLogic()
        {
            using (var wss = new SimulatedWss())
            {
                Assert.IsType<WssExtension>(wss.Extension);
                // Connect returns the result of the after-connect reads, so Success means those
                // reads completed.
                Assert.Equal(ExecutionResult.Success, wss.Connect());

                // The per-input tabs are chosen from these: a rainfall gauge, a rain sensor,
                // another sensor and an unused input.
                var inputs = wss.Device.ChannelsConfigurations.Cast<WssChannelConfiguration>().ToArray();
                Assert.Equal(4, inputs.Length);
                Assert.True(inputs[0].ChannelIsRainAmount);
                Assert.True(inputs[1].ChannelIsRainOnOff);
                // Input d, at index 3, is the only input not in use.
                Assert.Equal(new[] { AnalogNoYes.Used, AnalogNoYes.Used, AnalogNoYes.Used, AnalogNoYes.NotUsed }, inputs.Select(input => input.ChannelInUse).ToArray());
                // Threshold index 1 of the rainfall gauge is in use.
                Assert.Equal(AnalogInstanceUse.InUse, inputs[0].ThresholdConfigurations[1].ThresholdInUse);

                Assert.Equal(4, wss.Device.CalculationConfigurations.Count());
                var logic = wss.Device.LogicConfigurations.ToArray();
                Assert.Equal(4, logic.Length);
                Assert.Equal(LogicFunctionType.AND, logic[0].FunctionType);
                // The three logic inputs are compared byte for byte as the device returned them.
                Assert.Equal(new byte[] { 1, 17, 25 }, new[] { logic[0].Input1, logic[0].Input2, logic[0].Input3 });
            }
        }

        [Fact]
        public void EnteringAnInputOrTheLogicTab_ReadsItsDataFromTheDevice()
        {
            using (var wss = new SimulatedWss())
            {
                wss.Connect();
                ChannelData channelData = null;
                ThresholdData thresholdData = null;
                LogicData logicData = null;
                var channelRead = new ManualResetEventSlim();
                var thresholdRead = new ManualResetEventSlim();
                var logicRead = new ManualResetEventSlim();
                wss.Device.ChannelDataUpdatedEvent += (sender, e) => { channelData = e.Data; channelRead.Set(); };
                // A refresh can raise events for other thresholds and logic instances, so only
                // threshold 0 and logic instance 0 are kept. Each handler stores its data before
                // setting its gate, so the data is non-null once Wait returns true.
                wss.Device.ThresholdDataUpdatedEvent += (sender, e) => { if (e.Data.ThresholdNumber == 0) { thresholdData = e.Data; thresholdRead.Set(); } };
                wss.Device.LogicDataEvent += (sender, e) => { if (e.Data.LogicInstance == 0) { logicData = e.Data; logicRead.Set(); } };

                // What the rainfall gauge tab and the logic tab do when entered.
                wss.Device.ClearCommunication();
                // These are the refreshes for input 0 and for the logic calculators.
                wss.Device.ScheduleAnalogInputDataRefresh(0);
                wss.Device.ScheduleLogicCalculatorsRefresh();

                Assert.True(channelRead.Wait(Wait));
                Assert.True(thresholdRead.Wait(Wait));
                Assert.True(logicRead.Wait(Wait));
                Assert.Equal(0, channelData.Channel);
                // The rainfall gauge shows 42.4 after decoding and scaling.
                Assert.Equal(42.4f, ShownValue(wss.Device, channelData));
                // The lower threshold is decoded as a 16-bit float and gives 20.
                Assert.Equal(20f, (float)wss.Device.ConversionService.ConvertBytesToValue(thresholdData.LowerTresholdValue, AnalogObjectDataType.BIT16_FLOAT));
                Assert.Equal(1, logicData.LogicResult);
            }
        }

        /// <summary>
        /// Entering the rain sensor, other sensors, floating-point or temperature-dependent
        /// resistance tab reads that input's value; input d is set up in the simulated device as
        /// the last two (configuration: data type in byte 2, signal type in byte 3).
        /// </summary>
        [Theory]
        [InlineData(1, -1, 1f)]
        [InlineData(2, -1, 12.25f)]
        [InlineData(3, (int)SignalType.FloatingPoint, 1f)]
        [InlineData(3, (int)SignalType.Pt_1000, 21f)]
        public void EnteringAnInputTab_ReadsTheValueItShows(byte input, int signalType, float shownValue)
        {
            using (var wss = new SimulatedWss())
            {
                // A signal type of -1 leaves the simulated device's default setup; this covers
                // inputs b and c. Any other value rewrites input d.
                if (signalType >= 0)
                {
                    // A floating-point input carries 8-bit unsigned data; other signal types carry
                    // 16-bit floats.
                    var dataType = signalType == (int)SignalType.FloatingPoint ? AnalogObjectDataType.BIT8_UNSIGNED : AnalogObjectDataType.BIT16_FLOAT;
                    // The configuration record is 24 bytes. Byte 1 is 0x01, the type combined with
                    // the in-use bit as WssRulesTests' Configuration builds it, followed by the
                    // data type and the signal type.
                    wss.Extension.SimulatedDevice.Write(new DeviceInfoProperty { Name = lanleLor.AnalogDevice.Model.Operation.ReadConfigInputValue.Render(input) }, 0,
                        new byte[] { input, 0x01, (byte)dataType, (byte)signalType, 0x01, 0x02, 0x01, 0xCB, 0x08, 0x00, 0x00, 0x01, 0x00, 0x00, 0x64, 0x00, 0x00, 0x00, 0x00, 0xF4, 0x01, 0x00, 0x00, 0x04 });
                    // The data record is written to match the chosen data type, so the expected
                    // shown values are 1 and 21.
                    wss.Extension.SimulatedDevice.Write(new DeviceInfoProperty { Name = lanleLor.AnalogDevice.Model.Operation.ReadAnalogInputData.Render(input) }, 0,
                        dataType == AnalogObjectDataType.BIT8_UNSIGNED ? new byte[] { 143, input, 0, 1, 0, 1, 0, 0, 0 } : new byte[] { 143, input, 0, 0, 0, 0x0C, 0x1A, 0, 0 });
                }
                // Connecting after the writes lets the after-connect reads load the rewritten
                // configuration. The two checks that follow confirm it was taken.
                Assert.Equal(ExecutionResult.Success, wss.Connect());
                var configuration = (WssChannelConfiguration)wss.Device.ChannelsConfigurations.ElementAt(input);
                Assert.Equal(AnalogNoYes.Used, configuration.ChannelInUse);
                if (signalType >= 0)
                    Assert.Equal((SignalType)signalType, configuration.SignalType);
                ChannelData channelData = null;
                var channelRead = new ManualResetEventSlim();
                // Only events for the input under test release the gate.
                wss.Device.ChannelDataUpdatedEvent += (sender, e) => { if (e.Data.Channel == input) { channelData = e.Data; channelRead.Set(); } };

                wss.Device.ClearCommunication();
                wss.Device.ScheduleAnalogInputDataRefresh(input);

                Assert.True(channelRead.Wait(Wait));
                Assert.Equal(shownValue, ShownValue(wss.Device, channelData));
            }
        }

        [Fact]
        public void OtherSensorsTab_ShowsTheSensorsRangeAndOutputValues_FromTheInitialRead()
        {
            using (var wss = new SimulatedWss())
            {
                wss.Connect();

                // Input c: a PT100 signal, measuring 0 to 100, sending 0 and 256 x 0.1 at the limits.
                var customData = new SensorsCustomDataViewModel(wss.Device, 2);

                // The sensor's text, its measuring range and its output values are all taken from
                // the configuration read at connect; no further read is made.
                Assert.Equal("PT100 -50-150°C", customData.SensorOutput);
                Assert.Equal(new[] { 0, 100 }, new[] { customData.LowerMeasuringLimit, customData.UpperMeasuringLimit });
                Assert.Equal(new[] { 0, 25 }, new[] { customData.OutputValueToBeSentForLowerMeasuringLimit, customData.OutputValueToBeSentForUpperMeasuringLimit });
            }
        }
    }
}
