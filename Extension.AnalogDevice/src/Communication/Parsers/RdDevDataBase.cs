/*
 * Decodes the device status header that RdDevData shares: the response code from byte 0 and the
 * mains error flag from bit 0 of byte 1.
 */
using System;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class RdDevDataBase
    {
        public RdDevDataBase(byte[] bytes)
        {
            if (bytes.Length < 2)
                return;

            ResponseCode = bytes[0];
            MainsError = AnalogDeviceConverters.ToError((byte)(bytes[1] & 0x01));
        }

        public byte ResponseCode { get; }
        public AnalogError MainsError { get; }

        public override string ToString()
        {
            // For response code 10 this yields "Response code: 0x0A", a line break, and then
            // "Mains error:" followed by the error value.
            return String.Format("Response code: 0x{0}{1}Mains error: {2}", ResponseCode.ToString("X2"), Environment.NewLine, MainsError);
        }
    }
}
