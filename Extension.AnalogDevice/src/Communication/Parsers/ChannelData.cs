/*
 * Extends the response code and channel header with overwrite and range flags from byte 2. When 9
 * bytes are present, it also reads the raw input signal and the object value.
 */
using System;
using System.Linq;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class ChannelData : ChannelDataBase
    {
        public ChannelData(byte[] bytes) : base(bytes)
        {
            // With 3 to 8 bytes only the flags are set; InputSingal stays 0 and ObjectValue stays
            // null.
            if (bytes == null || bytes.Length < 3)
                return;

            InputSingalOverwritten = AnalogDeviceConverters.ToNoYes(bytes[2].GetBitAsByte(0));
            ObjectValueOverwritten = AnalogDeviceConverters.ToNoYes(bytes[2].GetBitAsByte(1));
            OutOfRange = AnalogDeviceConverters.ToError(bytes[2].GetBitAsByte(2));

            if (bytes.Count() < 9)
                return;

            // BitConverter takes bytes 3 and 4 in the machine's byte order.
            InputSingal = BitConverter.ToUInt16(bytes, 3);
            ObjectValue = bytes.Skip(5).Take(4).ToArray();
        }

        public AnalogNoYes InputSingalOverwritten { get; private set; }
        public AnalogNoYes ObjectValueOverwritten { get; private set; }
        public AnalogError OutOfRange { get; private set; }
        public ushort InputSingal { get; private set; }
        public byte[] ObjectValue { get; private set; }
    }
}
