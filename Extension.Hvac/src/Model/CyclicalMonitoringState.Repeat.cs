/*
 * Decodes the second byte of a cyclical monitoring frame into eight flags, one per bit from 0x01
 * up to 0x80.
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
        #region Constructor

        public CyclicalMonitoringState(byte channel, byte[] rawData)
        {
            // On null or fewer than two bytes the constructor returns before any assignment, so
            // even Channel stays 0 and every flag stays false; byte 0 is not read.
            if (rawData == null || rawData.Length < 2)
                return;
            Channel = channel;
            OperatingModeOrActuatingValue = (rawData[1] & 0x01) == 0x01;
            HeatingCoolingMode = (rawData[1] & 0x02) == 0x02;
            WindowContact = (rawData[1] & 0x04) == 0x04;
            DewPoint = (rawData[1] & 0x08) == 0x08;
            LevelSensor = (rawData[1] & 0x10) == 0x10;
            PumpMonitor = (rawData[1] & 0x20) == 0x20;
            PumpFault = (rawData[1] & 0x40) == 0x40;
            PumpRepair = (rawData[1] & 0x80) == 0x80;
        }

        #endregion Constructor
    }
}
