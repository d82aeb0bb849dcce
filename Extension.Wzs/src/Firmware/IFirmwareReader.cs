using System.IO;

namespace lanleLor.Wzs.Firmware
{
    /// <summary>
    /// Defines operations associaded with reading firmware data.
    /// </summary>
    public interface IFirmwareReader
    {
        /// <summary>
        /// Reads firmware data.
        /// </summary>
        /// <param name="input">Input file that will be used to read firmware.</param>
        /// <returns>New firmware.</returns>
        Firmware ReadFirmware(Stream input);
    }
}
