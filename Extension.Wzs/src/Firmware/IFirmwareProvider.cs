using System.Collections.Generic;
using System.IO;

namespace lanleLor.Wzs.Firmware
{
    /// <summary>
    /// Imlements all operations that are required to use firmware files on hard disk.
    /// </summary>
    public interface IFirmwareProvider
    {
        #region Public API

        /// <summary>
        /// Gets all firmware files present in firmware files directory.
        /// </summary>
        /// <returns>All firmware files names.</returns>
        IEnumerable<FileInfo> GetAvailableFirmwareFiles(); 

        /// <summary>
        /// Loads firmware from file.
        /// </summary>
        /// <param name="pathToFileWithFirmware">Name of file that contains firmware.</param>
        /// <returns>Firmware instance.</returns>
        Firmware LoadFirmware(string pathToFileWithFirmware);

        #endregion
    }
}
