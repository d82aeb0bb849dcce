/*
 * Decodes byte 1 of a cyclic monitoring telegram into eight flags, one for each bit from bit 0 to
 * bit 7. Byte 0 is not read.
 */
namespace Extension.Hvac.Model
{
    public class CyclicalMonitoringState
    {
        #region Properties
        public byte Channel { get; }
        public bool OperatingModeOrActuatingValue { get; }
        public bool HeatingCoolingMode { get; }
        public bool WindowContact { get; }
        public bool DewPoint { get; }
        public bool LevelSensor { get; }
        public bool PumpMonitor { get; }
        public bool PumpFault { get; }
        public bool PumpRepair { get; }
        #endregion Properties

        public CyclicalMonitoringState(byte channel, byte[] rawData)
        {
            // Null or one-byte data returns before Channel is assigned, so Channel stays 0 along
            // with every flag.
            if(rawData == null || rawData.Length < 2)
            {
                return;
            }
            Channel = channel;
            OperatingModeOrActuatingValue = (rawData[1] & 1) == 1;
            HeatingCoolingMode = (rawData[1] & 2) == 2;
            WindowContact = (rawData[1] & 4) == 4;
            DewPoint = (rawData[1] & 8) == 8;
            LevelSensor = (rawData[1] & 16) == 16;
            PumpMonitor = (rawData[1] & 32) == 32;
            PumpFault = (rawData[1] & 64) == 64;
            PumpRepair = (rawData[1] & 128) == 128;
        }
    }
}
