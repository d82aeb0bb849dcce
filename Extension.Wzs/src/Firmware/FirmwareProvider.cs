/*
 * Lists every .hex file in the folder of the running assembly and all its subfolders, and loads a
 * chosen file into a Firmware through the injected IFirmwareReader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace lanleLor.Wzs.Firmware
{
    public class FirmwareProvider : IFirmwareProvider
    {
        public const string FirmwareFileNamePattern = "*.hex";

        private readonly IFirmwareReader _firmwareReader;

        public FirmwareProvider(IFirmwareReader firmwareReader)
        {
            _firmwareReader = firmwareReader;
        }

        public IEnumerable<FileInfo> GetAvailableFirmwareFiles()
        {
            string toolDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", String.Empty));
            if (toolDirectory == null)
            {
                throw new InvalidOperationException("Directory with the tool cannot be null");
            }
            return Directory.GetFiles(toolDirectory, FirmwareFileNamePattern, System.IO.SearchOption.AllDirectories)//firmware can be stored in subdirectory
                            .Select(f => new FileInfo(f));
        }

        public Firmware LoadFirmware(string pathToFileWithFirmware)
        {
            // The file stream is disposed on return, by which time Firmware has read every line in
            // its constructor.
            using (Stream fileStream = File.Open(pathToFileWithFirmware, FileMode.Open, FileAccess.Read))
            {
                return _firmwareReader.ReadFirmware(fileStream);
            }
        }
    }
}
