/*
 * Adds the INL correction progress from bit 1 of byte 1 and the external sensor failure from bit 2
 * of byte 1 to the response code and mains error that RdDevDataBase decodes.
 */
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class RdDevData : RdDevDataBase
    {
        public RdDevData(byte[] bytes) : base(bytes)
        {
            if (bytes == null || bytes.Length < 2) return;
            INLCorrectionInProgress = AnalogDeviceConverters.ToProgress(bytes[1].GetBitAsByte(1));
            ExtSensorCommunicationFail = AnalogDeviceConverters.ToError(bytes[1].GetBitAsByte(2));
        }

        public AnalogProgress INLCorrectionInProgress { get; }
        public AnalogError ExtSensorCommunicationFail { get; }
    }
}
