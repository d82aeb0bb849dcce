/*
 * Two channel configuration parsers build on ChannelConfiguration.Fill, which decodes bytes 0 to
 * 2, and then read the signal type from byte 3. The standard variant also reads the limits, the
 * output values and a decimal digit code up to byte 23.
 */
using System;
using lanleLor.AnalogDevice.Model;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class StandardAnalogInputChannelConfiguration : ChannelConfiguration
    {
        public StandardAnalogInputChannelConfiguration(byte[] bytes)
        {
            Fill(bytes);

            // Byte 3 is read after Fill, so the record must hold at least four bytes.
            SignalType = (SignalType) bytes[3];

            LowerLimit = bytes[13];
            UpperLimit = bytes[14];
            OutputValueAtLowerLimit = BitConverter.ToInt32(bytes, 15);
            OutputValueAtUpperLimit = BitConverter.ToInt32(bytes, 19);

            // The stored code is offset by 6: a code of 4 gives 10^-2 = 0.01, a code of 6 gives 1
            // and a code of 8 gives 100.
            var decimalDigitsCount = (int) bytes[23] - 6;
            ScaleFactor = Math.Pow(10, decimalDigitsCount);
        }

        public SignalType SignalType { get; }
        public byte LowerLimit { get; }
        public byte UpperLimit { get; }
        public int OutputValueAtLowerLimit { get; protected set; }
        public int OutputValueAtUpperLimit { get; protected set; }
    }

    public class AnalogInputChannelConfiguration : ChannelConfiguration
    {
        public AnalogInputChannelConfiguration(byte[] bytes)
        {
            Fill(bytes);

            SignalType = (SignalType) bytes[3];
        }

        public SignalType SignalType { get; }
    }
}
