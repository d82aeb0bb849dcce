/*
 * A firmware held in a local file named "<DeviceType>_<version>.fwu" (e.g. "Iprs311_1.2.0.fwu").
 */
using System.IO;
using lanleLor.Ip.Devices;

namespace lanleLor.Ip.Firmware.Firmwares.BaseFirmwares
{
    /// <summary>
    /// Describes one firmware file by the device type and version taken from its name; FromFile
    /// does the parsing, and ReadContent reads the whole file again on every call.
    /// </summary>
    public class FileFirmware : IFirmware
    {
        public const string Extension = ".fwu";

        private FileFirmware(DeviceType deviceType, System.Version version, string filePath)
        {
            DesignatedDeviceType = deviceType;
            EcuVersion = version;
            FilePath = filePath;
        }

        public DeviceType DesignatedDeviceType { get; }

        public System.Version EcuVersion { get; }

        public string FilePath { get; }

        public byte[] ReadContent()
        {
            return File.ReadAllBytes(FilePath);
        }

        /// <summary>
        /// Null when the file's name does not follow the pattern.
        /// </summary>
        public static FileFirmware FromFile(string filePath)
        {
            var name = Path.GetFileNameWithoutExtension(filePath);
            var separator = name.IndexOf('_');
            // Example: "Iprs311_1.2.0" splits at index 7 into "Iprs311", matched to DeviceType
            // ignoring case, and version 1.2.0; no underscore, a leading underscore, an unknown
            // type or a version outside two to four numbers gives null.
            if (separator <= 0
                || !System.Enum.TryParse(name.Substring(0, separator), true, out DeviceType deviceType)
                || !System.Version.TryParse(name.Substring(separator + 1), out var version))
            {
                return null;
            }
            return new FileFirmware(deviceType, version, filePath);
        }

        public override string ToString()
        {
            return $"{DesignatedDeviceType} {EcuVersion}";
        }
    }
}
