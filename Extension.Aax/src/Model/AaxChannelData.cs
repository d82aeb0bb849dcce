/*
 * Decodes the fixed 8-byte channel-data reply. Byte 0 is the response code and byte 1 the channel
 * index, bytes 2 to 5 are kept raw as the input signal, and bytes 6 to 7 form the output value.
 */
using System;
using System.Linq;

namespace lanleLor.Aax.Model
{
    /// <summary>
    /// Data structure for channel data received from AA/X device.
    /// </summary>
    public class AaxChannelData
    {
        /// <summary>
        /// Response code received from device, should be always 8.
        /// </summary>
        public byte ResponseCode { get; }

        /// <summary>
        /// Index of channel.
        /// </summary>
        public byte ChannelIndex { get; }

        /// <summary>
        /// Informative only - measured voltage for this channel.
        /// </summary>
        public byte[] InputSignal { get; }

        /// <summary>
        /// Value presents output value for this channel.
        /// </summary>
        public ushort OutputValue { get; }

        public AaxChannelData(byte[] rawChannelDataBytes)
        {
            // Any other length throws before a field is set, so a short or padded reply is
            // rejected rather than misread.
            if (rawChannelDataBytes.Length != 8) throw new ArgumentException("Expected number of bytes for AaxChannelData is 8.", nameof(rawChannelDataBytes));

            ResponseCode = rawChannelDataBytes[0];
            ChannelIndex = rawChannelDataBytes[1];
            InputSignal = rawChannelDataBytes.Skip(2).Take(4).ToArray();
            // BitConverter uses the machine's byte order, so on little-endian hosts byte 6 is the
            // low byte: bytes 0x10, 0x27 give 10000.
            OutputValue = BitConverter.ToUInt16(rawChannelDataBytes, 6);
        }

        public override string ToString()
        {
            // Input signal bytes are printed as hex in reply order.
            return $"Response code: 0x{ResponseCode:X2}, Channel: {ChannelIndex}, Input signal: {string.Join(",", InputSignal.Select(b => "0x" + b.ToString("X2")))},  Output value: {OutputValue}";
        }
    }
}
