/*
 * The folders of the IP devices tab, beside the program: IpFirmwares (firmware files) and
 * Logs (capture files).
 */
using System;
using System.IO;
using lanleLor.Ip.Interfaces;

namespace lanleLor.Ip.Utils
{
    public class PathUtils : IPathUtils
    {
        public string GetFirmwaresFolder()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IpFirmwares");
        }

        public string GetLogsFolder()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
