/*
 * The version block the WES/A bootloader answers (PID_BOOT_VERSION, seven bytes): firmware,
 * bootloader and hardware version as major and minor byte each, then the sensor's state (0 in the
 * bootloader, 1 running the application).
 */
using lanleLor.Wzs.Localization;

namespace lanleLor.Wzs.Model
{
    public class BootloaderInformation
    {
        public BootloaderInformation(byte[] data)
        {
            FirmwareVersion = $"{data[0]}.{data[1]}";
            BootloaderVersion = $"{data[2]}.{data[3]}";
            HardwareVersion = $"{data[4]}.{data[5]}";
            StateOfSensorRaw = data[6];
        }

        public string FirmwareVersion { get; }

        public string BootloaderVersion { get; }

        public string HardwareVersion { get; }

        public int StateOfSensorRaw { get; }

        public string StateOfSensor
        {
            get
            {
                switch (StateOfSensorRaw)
                {
                    case 0:
                        return LocalizableStrings.Messages["Bootloader"].ToString();
                    case 1:
                        return LocalizableStrings.Messages["Application"].ToString();
                    default:
                        return AnalogDevice.Localization.LocalizableStrings.Messages["Unknown"].ToString();
                }
            }
        }
    }
}
