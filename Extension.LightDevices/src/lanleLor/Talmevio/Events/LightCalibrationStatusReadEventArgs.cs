/*
 * Decodes a one-byte light calibration status into a running flag and an availability flag.
 */
namespace lanleLor.Talmevio.Events
{
    public class LightCalibrationStatusReadEventArgs : DataReceivedEventArgsBase
    {
        private const byte LightCalibrationEnabledFlag = 0x01;

        private const byte LightCalibrationUnavailableFlag = 0xFF;

        public bool LightCalibrationIsRunning { get; }

        public bool LightCalibrationIsAvailable { get; }

        public LightCalibrationStatusReadEventArgs(byte channel, byte[] rawData) : base(channel)
        {
            // A first byte of 0x01 means running and available, 0xFF means neither, and any other
            // byte, such as 0x00, means available but not running.
            LightCalibrationIsRunning = rawData[0] == LightCalibrationEnabledFlag;
            LightCalibrationIsAvailable = rawData[0] != LightCalibrationUnavailableFlag;
        }
    }
}
