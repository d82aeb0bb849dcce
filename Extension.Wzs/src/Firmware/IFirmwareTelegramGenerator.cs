using System.Collections.Generic;

namespace lanleLor.Wzs.Firmware
{
    /// <summary>
    /// Interface for telegram generator that uses firmware or firmware blocks as it's input.
    /// </summary>
    public interface IFirmwareTelegramGenerator
    {
        /// <summary>
        /// Generates firmware telegrams.
        /// </summary>
        /// <param name="firmware">Input firmware.</param>
        /// <returns>A list of telegrams generated on firmware.</returns>
        IEnumerable<Telegram> GenerateTelegrams(Firmware firmware);

        /// <summary>
        /// Generates firmware telegrams.
        /// </summary>
        /// <param name="firmwareBlock">Input firmware block.</param>
        /// <returns>A list of telegrams generated on firmware block.</returns>
        IEnumerable<Telegram> GenerateTelegrams(FirmwareBlock firmwareBlock);
    }
}
