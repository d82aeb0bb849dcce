/*
 * Builds WS/S input configuration records by hand and checks how WssChannelConfiguration decodes
 * them. The checks cover whether an input counts as in use, which depends on its type, its in-use
 * bit and its signal type, and the output values at the measuring limits.
 */
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Model;
using lanleLor.Wss.Model;
using Xunit;

namespace Tests.Wss
{
    public class WssRulesTests
    {
        /// <summary>
        /// The record is 24 bytes. Byte 1 holds the type combined with the in-use flag, byte 3 the
        /// signal type, bytes 15–16 are F4 01, which read little-endian as 0x01F4 = 500, and bytes
        /// 19–20 are E8 03, which read as 0x03E8 = 1000.
        /// </summary>
        private static byte[] Configuration(byte type, byte inUse, byte signalType)
        {
            var bytes = new byte[24];
            bytes[1] = (byte)(type | inUse);
            bytes[3] = signalType;
            bytes[15] = 0xF4;
            bytes[16] = 0x01;
            bytes[19] = 0xE8;
            bytes[20] = 0x03;
            return bytes;
        }

        [Fact]
        public void RainAndFloatingPointInputs_AreAlwaysInUse_OtherInputsFollowTheirInUseBit()
        {
            // 0x18 (rain on/off) has the in-use bit clear, and so has the floating-point input.
            var rainOnOff = new WssChannelConfiguration(Configuration(WssChannelConfiguration.RainOnOff, 0, 0));
            // The floating-point input and the first PT1000 both have the in-use bit clear. Only
            // the PT1000s follow the bit.
            var floatingPoint = new WssChannelConfiguration(Configuration(0, 0, (byte)SignalType.FloatingPoint));
            var pt1000Off = new WssChannelConfiguration(Configuration(0, 0, (byte)SignalType.Pt_1000));
            var pt1000On = new WssChannelConfiguration(Configuration(0, 1, (byte)SignalType.Pt_1000));

            Assert.True(rainOnOff.ChannelIsRainOnOff);
            Assert.False(rainOnOff.ChannelIsRainAmount);
            Assert.Equal(AnalogNoYes.Used, rainOnOff.ChannelInUse);
            Assert.Equal(AnalogNoYes.Used, floatingPoint.ChannelInUse);
            Assert.Equal(AnalogNoYes.NotUsed, pt1000Off.ChannelInUse);
            Assert.Equal(AnalogNoYes.Used, pt1000On.ChannelInUse);
        }

        [Fact]
        public void OutputValuesAtTheLimits_AreReadAsLittleEndianIntegers()
        {
            var configuration = new WssChannelConfiguration(Configuration(WssChannelConfiguration.OtherSensor, 1, 0));

            // These are the two little-endian byte pairs the helper placed at bytes 15–16 and
            // 19–20.
            Assert.Equal(500, configuration.OutputValueAtLowerLimit);
            Assert.Equal(1000, configuration.OutputValueAtUpperLimit);
        }
    }
}
