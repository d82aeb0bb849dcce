/*
 * Decodes a date and time response. Bytes 2 to 4 and 5 to 7 are handed as three-byte copies to
 * KnxDate and KnxTime, and bits 0 to 3 of byte 8 give the time signal, validity, sync and
 * daylight-saving states. Input shorter than nine bytes leaves every property at its default.
 */
using System.Linq;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class RdDateTime
    {
        public RdDateTime(byte[] bytes)
        {
            if (bytes.Count() < 9)
                return;
            ResponseCode = bytes[0];
            Instance = bytes[1];
            Date = new KnxDate(bytes.Skip(2).Take(3).ToArray());
            Time = new KnxTime(bytes.Skip(5).Take(3).ToArray());
            // Each flag is one bit of byte 8, in the order no signal, invalid time, sync error and
            // DST active.
            NoTimeSignal = AnalogDeviceConverters.ToError(bytes[8].GetBitAsByte(0));
            TimeInvalid = AnalogDeviceConverters.ToError(bytes[8].GetBitAsByte(1));
            SyncError = AnalogDeviceConverters.ToError(bytes[8].GetBitAsByte(2));
            DSTActive = AnalogDeviceConverters.ToDSTActive(bytes[8].GetBitAsByte(3));
        }

        public byte ResponseCode { get; private set; }
        public byte Instance { get; private set; }
        public KnxDate Date { get; private set; }
        public KnxTime Time { get; private set; }
        public AnalogError NoTimeSignal { get; private set; }
        public AnalogError TimeInvalid { get; private set; }
        public AnalogError SyncError { get; private set; }
        public AnalogDSTActive DSTActive { get; private set; }
    }
}
