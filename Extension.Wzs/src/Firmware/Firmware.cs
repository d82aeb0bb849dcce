/*
 * Reads a firmware text stream to its end and turns every line, in file order, into one
 * FirmwareBlock held in Blocks.
 */
using System.Collections.Generic;
using System.IO;

namespace lanleLor.Wzs.Firmware
{
    public class Firmware
    {
        public IEnumerable<FirmwareBlock> Blocks { get; internal set; }

        public Firmware(Stream input)
        {
            List<FirmwareBlock> blocks = new List<FirmwareBlock>();

            // Disposing the reader also closes the input stream.
            using (var streamReader = new StreamReader(input))
            {
                string line;
                while ((line = streamReader.ReadLine()) != null)
                {
                    blocks.Add(new FirmwareBlock(line));
                }
            }

            Blocks = blocks;
        }
    }
}
