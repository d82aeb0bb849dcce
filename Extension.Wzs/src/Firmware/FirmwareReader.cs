/*
 * Builds a Firmware object from an already opened stream.
 */
using System.IO;

namespace lanleLor.Wzs.Firmware
{
    public class FirmwareReader : IFirmwareReader
    {
        public Firmware ReadFirmware(Stream input)
        {
            return new Firmware(input);
        }
    }
}
