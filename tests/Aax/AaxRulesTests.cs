using System;
using System.Linq;
using lanleLor.Aax.Model;
using lanleLor.Aax.Utils;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Model;
using Xunit;

namespace Tests.Aax
{
    public class AaxRulesTests
    {
        [Fact]
        public void DeviceConfiguration_GivesTheOutputCount_TheSignalTypeOfEachOutput_AndWhichOutputsHaveScenes()
        {
            var overview = new AaxReadConfigOverview(new byte[] { 0x84, 0x43, 0x65, 0x00, 0x00, 0x82 });

            Assert.Equal(4, overview.NumberOfChannelInstances);
            Assert.Equal(new[] { SignalType.Signal010V, SignalType.Signal110V, SignalType.Signal020mA, SignalType.Signal420mA },
                new[] { overview.Channel1Type, overview.Channel2Type, overview.Channel3Type, overview.Channel4Type });
            Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(0, 4).Select(output => overview.CheckIsScenesIstanceIsInUse((byte)output)));
            Assert.Throws<ArgumentException>(() => overview.CheckIsScenesIstanceIsInUse(4));
        }

        [Fact]
        public void OutputConfiguration_GivesTheSignalTypeDataTypeAndFeatures_AndRejectsAnotherLength()
        {
            var configuration = new AaxChannelConfiguration(new byte[] { 0x01, 0x0B, 0x0D });

            Assert.Equal(1, configuration.ChannelIndex);
            Assert.Equal(SignalType.Signal010V, configuration.ChannelType);
            Assert.Equal(AaxObjectDataType.BIT8_UNSGINED_DPT_5_001, configuration.AaxObjectDataType);
            Assert.Equal(AnalogObjectDataType.BIT8_DPT_5001, configuration.ObjectDataType);
            Assert.True(configuration.DimmingActive);
            Assert.False(configuration.CharacteristicsCurveActive);
            Assert.True(configuration.ScenesActive);
            Assert.True(configuration.ForcedOutputActive);
            Assert.Throws<ArgumentException>(() => new AaxChannelConfiguration(new byte[] { 0x01, 0x0B }));
            Assert.Throws<ArgumentException>(() => ((AaxObjectDataType)7).AsAnalogObjectDataType());
        }

        [Fact]
        public void OutputState_ReportsShortCircuitBeforeOpenLoop_AndTheForcedAndMonitoringFlags()
        {
            var both = new RdStateData(new byte[] { 0x91, 0x02, 0x0C, 0, 0, 0, 0, 0 });
            var openLoop = new RdStateData(new byte[] { 0x91, 0x03, 0x78, 0, 0, 0, 0, 0 });

            Assert.Equal(2, both.ChannelIndex);
            Assert.Equal(Failure.ShortCircuit, both.Failure);
            Assert.Equal(Failure.OpenLoop, openLoop.Failure);
            Assert.True(openLoop.ForcedOperation);
            Assert.True(openLoop.CyclicMonitoringIsConfigured);
            Assert.True(openLoop.CyclicMonitoringIsActive);
            Assert.False(openLoop.InputSignalOverwritten);
        }

        [Fact]
        public void OutputData_TakesTheOutputValueFromItsLastTwoBytes_AndRejectsAnotherLength()
        {
            var data = new AaxChannelData(new byte[] { 0x8F, 0x01, 0x12, 0x34, 0x00, 0x00, 0x10, 0x27 });

            Assert.Equal(1, data.ChannelIndex);
            Assert.Equal(10000, data.OutputValue);
            Assert.Throws<ArgumentException>(() => new AaxChannelData(new byte[7]));
        }
    }
}
