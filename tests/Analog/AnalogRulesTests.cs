/*
 * Checks the analog device's decoding rules without a device. It covers the shared
 * channel/threshold byte, the conversion service between object values and bytes, the rendering of
 * geographic positions, and the parsers that build configuration and data objects from raw frames.
 * Each case feeds fixed bytes or values and compares the results with expected ones, including the
 * unset values left by frames that are too short.
 */
using System;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.Services;
using Xunit;

namespace Tests.Analog
{
    public class AnalogRulesTests
    {
        private readonly ConversionService _conversion = new ConversionService();

        [Fact]
        public void ChannelAndThresholdNumbers_ShareOneByte_ChannelInTheLowNibble()
        {
            Assert.Equal(0x23, Utils.EncodeInputChannelAndThresholdNumber(3, 2));
            // 17 does not fit the low nibble, so only its low four bits, 1, are kept. Threshold 0
            // leaves the high nibble empty, giving 0x01.
            Assert.Equal(0x01, Utils.EncodeInputChannelAndThresholdNumber(17, 0));
            Assert.Equal(Tuple.Create((byte)3, (byte)2), Utils.DecodeInputChannelAndThresholdNumber(0x23));
        }

        [Fact]
        public void ObjectValues_ConvertBetweenBytesAndValues_ByObjectDataType()
        {
            // KNX 2-byte float, most significant byte first on the bus: 0x0C1A is 21.0.
            Assert.Equal(new byte[] { 0x0C, 0x1A, 0, 0 }, _conversion.ConvertyValueToBytes(21.0, AnalogObjectDataType.BIT16_FLOAT));
            // Trace: the sign bit is 0, the exponent is 1 and the mantissa is 0x41A = 1050, so
            // 0.01 × 1050 × 2¹ = 21.0. Writing returns four bytes with the value in the first two.
            Assert.Equal(21.0f, _conversion.ConvertBytesToValue(new byte[] { 0x0C, 0x1A }, AnalogObjectDataType.BIT16_FLOAT));
            Assert.Equal(-5.5f, _conversion.ConvertBytesToValue(_conversion.ConvertyValueToBytes(-5.5, AnalogObjectDataType.BIT16_FLOAT), AnalogObjectDataType.BIT16_FLOAT));
            Assert.Equal(BitConverter.GetBytes(12.5f), _conversion.ConvertyValueToBytes(12.5, AnalogObjectDataType.BIT32_FLOAT));
            // 200 read as a signed byte is 200 − 256 = −56.
            Assert.Equal((sbyte)-56, _conversion.ConvertBytesToValue(new byte[] { 200 }, AnalogObjectDataType.BIT8_SIGNED));
            // DPT 5.001 scales 0–255 to 0–100 percent: 128 × 100 / 255 ≈ 50.2, which is expected
            // as 50.
            Assert.Equal((byte)50, _conversion.ConvertBytesToValue(new byte[] { 128 }, AnalogObjectDataType.BIT8_DPT_5001));
            // 300 does not fit an unsigned byte. The service is expected to return four zero bytes
            // rather than throw.
            Assert.Equal(new byte[4], _conversion.ConvertyValueToBytes(300, AnalogObjectDataType.BIT8_UNSIGNED));
            // By contrast, a value of 2 for a one-bit type is expected to throw ArgumentException.
            Assert.Throws<ArgumentException>(() => _conversion.ConvertyValueToBytes(2, AnalogObjectDataType.BIT1_UNSIGNED));
            // Reading with the Irrelevant type has no conversion and throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => _conversion.ConvertBytesToValue(new byte[4], AnalogObjectDataType.Irrelevant));
        }

        [Fact]
        public void GeoPosition_WestAndSouthCoordinates_AreReadAsNegative()
        {
            // The station's position frame carries signed hundredths of a degree.
            var position = new RdGeoPosition(new byte[] { 0xA4, 0, 0x33, 0x2E, 0xFB, 0x72, 0xED, 0x38, 0x01 });
            // The sign is carried by the suffix, not a minus sign: both coordinates are expected
            // to be negative and are rendered as degrees and minutes followed by W and S.
            Assert.Equal("12° 20' W", _conversion.RenderLongitude(position.Longitude));
            Assert.Equal("47° 30' S", _conversion.RenderLatitude(position.Latitude));
        }

        [Fact]
        public void InputChannelConfiguration_IsDecodedFromItsFrame()
        {
            var frame = new byte[24];
            frame[0] = 0x02;
            frame[1] = 0x01;
            frame[2] = (byte)AnalogObjectDataType.BIT16_FLOAT;
            frame[3] = (byte)SignalType.Current10mA;
            frame[13] = 4;
            frame[14] = 20;
            // BitConverter writes in the machine's byte order, so each output value fills four
            // bytes, at offsets 15 and 19. Bytes 4 to 12 stay zero.
            BitConverter.GetBytes(-100).CopyTo(frame, 15);
            BitConverter.GetBytes(2500).CopyTo(frame, 19);
            frame[23] = 4;

            var configuration = new StandardAnalogInputChannelConfiguration(frame);

            Assert.Equal(2, configuration.ChannelNumber);
            Assert.Equal(AnalogNoYes.Yes, configuration.ChannelInUse);
            Assert.Equal(AnalogObjectDataType.BIT16_FLOAT, configuration.ObjectDataType);
            Assert.Equal(SignalType.Current10mA, configuration.SignalType);
            Assert.Equal(((byte)4, (byte)20, -100, 2500), (configuration.LowerLimit, configuration.UpperLimit, configuration.OutputValueAtLowerLimit, configuration.OutputValueAtUpperLimit));
            // Byte 23 set to 4 is expected to give a scale factor of 0.01, compared to ten decimal
            // places.
            Assert.Equal(0.01, configuration.ScaleFactor, 10);
        }

        [Fact]
        public void DataFrames_AreDecoded_AndShortFramesLeaveTheValuesUnset()
        {
            var channel = new ChannelData(new byte[] { 0x8F, 0x01, 0x05, 0x10, 0x27, 1, 2, 3, 4 });
            // Bytes 3 and 4, 0x10 and 0x27, form InputSingal low byte first: 0x2710 = 10000. The
            // four bytes after them are the object value.
            Assert.Equal(((byte)1, AnalogNoYes.Yes, AnalogNoYes.No, AnalogError.Error, (ushort)10000),
                (channel.Channel, channel.InputSingalOverwritten, channel.ObjectValueOverwritten, channel.OutOfRange, channel.InputSingal));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, channel.ObjectValue);
            // A three-byte frame ends before the signal and the object value, so ObjectValue stays
            // null instead of the parser throwing.
            Assert.Null(new ChannelData(new byte[] { 0x8F, 0x01, 0x00 }).ObjectValue);

            var threshold = new ThresholdData(new byte[] { 0x94, 0x13, 0, 1, 0, 0, 0, 2, 0, 0, 0, 0x03 });
            // Byte 1, 0x13, splits like the shared channel/threshold byte: channel 3 in the low
            // nibble and threshold 1 in the high nibble.
            Assert.Equal((3, 1, AnalogThresholdState.Overshot, AnalogNoYes.Yes), (threshold.ChannelIndex, threshold.ThresholdNumber, threshold.ThresholdState, threshold.OutputObjectActivelySent));
            // Eleven bytes are one short of the twelve-byte frame above, which leaves the
            // threshold values null.
            Assert.Null(new ThresholdData(new byte[11]).LowerTresholdValue);

            var calculation = new CalculationData(new byte[] { 0x99, 2, 9, 8, 7, 6, 1 });
            Assert.Equal(((byte)2, true), (calculation.CalculationInstance, calculation.CompareResult));
            Assert.Equal(new byte[] { 9, 8, 7, 6 }, calculation.AirthmeticResult);
            // Six bytes are one short of the seven-byte frame above. The arithmetic result is then
            // expected to be null, even though four bytes follow the instance.
            Assert.Null(new CalculationData(new byte[6]).AirthmeticResult);

            var logic = new LogicData(new byte[] { 0x9E, 3, 1 });
            Assert.Equal(((byte)3, (byte)1), (logic.LogicInstance, logic.LogicResult));
        }
    }
}
