using System;
using System.Linq;
using System.Threading;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Wss;
using lanleLor.Wss.Model;
using Xunit;

namespace Tests.Wss
{
    public class WssJobsTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        [Fact]
        public void ConnectingToTheSimulatedWss_ReadsTheInputs_ThresholdsCalculatorsAndLogic()
        {
            using (var wss = new SimulatedWss())
            {
                Assert.IsType<WssExtension>(wss.Extension);

                Assert.Equal(ExecutionResult.Success, wss.ReadInitially());

                // The per-input tabs are chosen from these: a rainfall gauge, a rain sensor,
                // another sensor and an unused input.
                var inputs = wss.Device.ChannelsConfigurations.Cast<WssChannelConfiguration>().ToArray();
                Assert.Equal(4, inputs.Length);
                Assert.True(inputs[0].ChannelIsRainAmount);
                Assert.True(inputs[1].ChannelIsRainOnOff);
                Assert.Equal(new[] { AnalogNoYes.Used, AnalogNoYes.Used, AnalogNoYes.Used, AnalogNoYes.NotUsed }, inputs.Select(input => input.ChannelInUse).ToArray());
                Assert.Equal(AnalogInstanceUse.InUse, inputs[0].ThresholdConfigurations[1].ThresholdInUse);

                Assert.Equal(4, wss.Device.CalculationConfigurations.Count());
                var logic = wss.Device.LogicConfigurations.ToArray();
                Assert.Equal(4, logic.Length);
                Assert.Equal(LogicFunctionType.AND, logic[0].FunctionType);
                Assert.Equal(new byte[] { 1, 17, 25 }, new[] { logic[0].Input1, logic[0].Input2, logic[0].Input3 });
            }
        }

        [Fact]
        public void EnteringAnInputOrTheLogicTab_ReadsItsDataFromTheDevice()
        {
            using (var wss = new SimulatedWss())
            {
                wss.ReadInitially();
                ChannelData channelData = null;
                ThresholdData thresholdData = null;
                LogicData logicData = null;
                var channelRead = new ManualResetEventSlim();
                var thresholdRead = new ManualResetEventSlim();
                var logicRead = new ManualResetEventSlim();
                wss.Device.ChannelDataUpdatedEvent += (sender, e) => { channelData = e.Data; channelRead.Set(); };
                wss.Device.ThresholdDataUpdatedEvent += (sender, e) => { thresholdData = e.Data; thresholdRead.Set(); };
                wss.Device.LogicDataEvent += (sender, e) => { if (e.Data.LogicInstance == 0) { logicData = e.Data; logicRead.Set(); } };

                // What the rainfall gauge tab and the logic tab do when entered.
                wss.Device.ClearCommunication();
                wss.Device.ScheduleAnalogInputDataRefresh(0);
                wss.Device.ScheduleLogicCalculatorsRefresh();

                Assert.True(channelRead.Wait(Wait));
                Assert.True(thresholdRead.Wait(Wait));
                Assert.True(logicRead.Wait(Wait));
                Assert.Equal(0, channelData.Channel);
                Assert.Equal(42.5f, BitConverter.ToSingle(channelData.ObjectValue, 0));
                Assert.Equal(1, logicData.LogicResult);
            }
        }
    }
}
