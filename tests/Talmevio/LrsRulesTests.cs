/*
 * The rules the LR/S jobs rest on: which device property each function of the controller is
 * written to, how the operations are named (the simulated device answers under these names), and
 * how the replies are decoded.
 */
using Extension.LightDevices.Events;
using Extension.LightDevices.Model;
using Extension.DALI.Model;
using lanleLor.Talmevio.Events;
using Xunit;

namespace Tests.Talmevio
{
    /// <summary>
    /// These checks need no simulated device. They call the function enum's helpers and the
    /// event-args constructors directly.
    /// </summary>
    public class LrsRulesTests
    {
        /// <summary>
        /// Stair control and light control share property 0x14, so the function itself is chosen by
        /// the value written there.
        /// </summary>
        [Theory]
        [InlineData(TalmevioPropertyForFunction.OutputSwitch, 0xD4)]
        [InlineData(TalmevioPropertyForFunction.RelativeDimming, 0xD5)]
        [InlineData(TalmevioPropertyForFunction.Brigntess, 0xD6)]
        [InlineData(TalmevioPropertyForFunction.SetPoint, 0xDD)]
        [InlineData(TalmevioPropertyForFunction.DayLightCompensationFactor, 0xE1)]
        [InlineData(TalmevioPropertyForFunction.LightCalibration, 0xE4)]
        [InlineData(TalmevioPropertyForFunction.StairControl, 0x14)]
        [InlineData(TalmevioPropertyForFunction.LightControl, 0x14)]
        public void EachFunction_IsWrittenToItsDeviceProperty(TalmevioPropertyForFunction function, byte propertyId)
        {
            // GetProperty maps a function to the property id its writes use.
            Assert.Equal(propertyId, function.GetProperty());
        }

        [Fact]
        public void OperationNames_NameFunctionChannelAndWrittenValue()
        {
            // A read for all channels is named "ChAll", and the channel count 4 passed in does not
            // appear in the name.
            Assert.Equal("Read.Sensor.ChAll", TalmevioPropertyForFunction.Sensor.CreateReadOperationNameForAllChannels(4));
            Assert.Equal("Read.SetPoint.Ch3", TalmevioPropertyForFunction.SetPoint.CreateReadOperationNameForSpecificChannel(3));
            // A write name appends "Val" and the written bytes joined with dots, so { 77, 0 }
            // becomes "Val77.0". The simulated device stores values under these names.
            Assert.Equal("Write.SetPoint.Ch1.Val77.0", TalmevioPropertyForFunction.SetPoint.CreateWriteOperationNameForSpecificChannel(1, new byte[] { 77, 0 }));
        }

        /// <summary>
        /// Raw 0 means available and idle, 1 means running, and 0xFF means calibration is
        /// unavailable (and so not running).
        /// </summary>
        [Theory]
        [InlineData(0x00, false, true)]
        [InlineData(0x01, true, true)]
        [InlineData(0xFF, false, false)]
        public void LightCalibrationStatus_IsRunningOnOne_AndUnavailableOnFF(byte raw, bool running, bool available)
        {
            // The first byte of the reply array is decoded, and the channel is stored as given.
            var status = new LightCalibrationStatusReadEventArgs(2, new[] { raw });

            Assert.Equal(2, status.Channel);
            Assert.Equal(running, status.LightCalibrationIsRunning);
            Assert.Equal(available, status.LightCalibrationIsAvailable);
        }

        [Fact]
        public void FunctionStatus_ActiveOnlyWhenTheDeviceReportsIt()
        {
            // The boolean alone decides the status: true gives FunctionActiveAndMixingStarted and
            // false gives NoFunction.
            Assert.Equal(AdditionalFunctionStatus.FunctionActiveAndMixingStarted,
                new FunctionStatusReadEventArgs(0, ControlFunction.CntrlFunction, true).Status);
            Assert.Equal(AdditionalFunctionStatus.NoFunction,
                new FunctionStatusReadEventArgs(0, ControlFunction.CntrlFunction, false).Status);
        }
    }
}
