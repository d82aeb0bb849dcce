/*
 * Lists the firmware files in the firmware folder (see IPathUtils); Reload reads the folder again
 * and tells the listeners when the list has changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.Firmware.Firmwares.BaseFirmwares;
using lanleLor.Ip.Interfaces;

namespace lanleLor.Ip.Firmware
{
    /// <summary>
    /// Keeps the last folder scan in _availableFirmwares; Reload replaces it and raises
    /// FirmwaresAvailableChanged only when the ordered file paths differ, while GetLocalList scans
    /// again on a pool thread and returns the result without storing it.
    /// </summary>
    public class FirmwareProvider : IFirmwareProvider
    {
        private readonly IPathUtils _pathUtils;
        /// <summary>
        /// Starts empty, so the first Reload that finds any valid file raises the event.
        /// </summary>
        private IFirmware[] _availableFirmwares = new IFirmware[0];

        public FirmwareProvider(IPathUtils pathUtils)
        {
            _pathUtils = pathUtils;
        }

        public event EventHandler FirmwaresAvailableChanged;

        public IEnumerable<IFirmware> AvailableFirmwares => _availableFirmwares;

        public void Reload()
        {
            var firmwares = ReadFolder();
            // Only paths are compared, so a file whose content changed under the same name raises
            // no event.
            var changed = !firmwares.Select(f => f.FilePath).SequenceEqual(_availableFirmwares.Select(f => f.FilePath));
            _availableFirmwares = firmwares;
            if (changed)
            {
                FirmwaresAvailableChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public Task<IEnumerable<IFirmware>> GetLocalList()
        {
            return Task.Run(() => (IEnumerable<IFirmware>)ReadFolder());
        }

        private IFirmware[] ReadFolder()
        {
            var folder = _pathUtils.GetFirmwaresFolder();
            if (!Directory.Exists(folder))
            {
                return new IFirmware[0];
            }
            // Sorting by name, ignoring case, keeps the scans in a stable order for that
            // comparison; FromFile returns null for names it rejects, and those are dropped.
            return Directory.GetFiles(folder, "*" + FileFirmware.Extension)
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .Select(FileFirmware.FromFile)
                .Where(f => f != null)
                .Cast<IFirmware>()
                .ToArray();
        }
    }
}
