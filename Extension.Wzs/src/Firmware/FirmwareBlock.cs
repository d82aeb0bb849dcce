/*
 * Parses one firmware text record in which every two-digit uppercase hex pair is a byte. The bytes
 * are read in order as length, address low byte, address high byte, record type, data and, last,
 * checksum.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using lanleLor.Wzs.Exceptions;

namespace lanleLor.Wzs.Firmware
{
    public class FirmwareBlock
    {
        public const int NumberOfBytesInNormalBlock = 16;
        public const string SingleValuePattern = "[0-9A-F]{2}";
        public const string StartIndictator = ":";

        public FirmwareBlock(string input)
        {
            Parse(input);
        }

        public byte Length { get; private set; }
        public ushort Address { get; private set; }

        public FirmwareBlockType BlockType { get; private set; }

        public IEnumerable<byte> Data { get; private set; }

        public byte Checksum { get; private set; }

        public bool IsShortBlock
        {
            get
            {
                return (BlockType == FirmwareBlockType.Data || BlockType == FirmwareBlockType.Unknown) && Length < NumberOfBytesInNormalBlock;
            }
        }

        private void Parse(string input)
        {
            // Characters outside hex pairs, such as the leading colon, are skipped, and lowercase
            // hex digits do not match.
            List<byte> values = Regex.Matches(input, SingleValuePattern)
                                     .Cast<Match>()
                                     .Select(m => byte.Parse(m.Value, NumberStyles.AllowHexSpecifier))
                                     .ToList();

            Length = values.First();
            // Pairs 10 00 C0 give values[1] = 0x00 and values[2] = 0xC0, so Address is 0xC000.
            Address = (ushort) ((values[2] << 8) + values[1]);
            BlockType = (FirmwareBlockType) values[3];
            if (Length == 0)
            {
                Data = new List<byte>();
            }
            else
            {
                // A deferred query over the parsed list. Take stops at the list's end, so a line
                // with fewer bytes than Length yields less data.
                Data = values.Skip(4).Take(Length);
            }

            // Stored as read; nothing here compares it with the other bytes.
            Checksum = values.Last();
        }
    }
}
