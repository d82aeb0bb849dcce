/*
 * Turns parsed firmware into bus telegrams in block order. Start and end records each become one
 * telegram, unknown records become none, and other two-byte non-data records become a boot-base
 * telegram. Every remaining block is cut into nine-byte telegrams that alternate between the lower
 * and higher half of a line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using lanleLor.Utils;
using lanleLor.Wzs.Exceptions;

namespace lanleLor.Wzs.Firmware
{
    public class FirmwareGenerator : IFirmwareTelegramGenerator
    {
        public const int SingleTelegramSize = 9;
        public const int SingleLineLength = 18;
        public const int BootBaseTelegramLength = 2;

        public IEnumerable<Telegram> GenerateTelegrams(Firmware firmware)
        {
            return firmware.Blocks.SelectMany(GenerateTelegrams);
        }

        public IEnumerable<Telegram> GenerateTelegrams(FirmwareBlock firmwareBlock)
        {
            if (firmwareBlock.BlockType == FirmwareBlockType.RecordStart)
            {
                return new List<Telegram>() { new Telegram(FirmwareBlockPart.Lower, TelegramType.Normal, ExtractBytesToBeSend(firmwareBlock)) };
            }

            if (firmwareBlock.BlockType == FirmwareBlockType.RecordEnd)
            {
                return new List<Telegram>() { new Telegram(FirmwareBlockPart.Lower, TelegramType.End, ExtractBytesToBeSend(firmwareBlock)) };
            }

            if (firmwareBlock.BlockType == FirmwareBlockType.Unknown)
            {
                return Enumerable.Empty<Telegram>();
            }

            IEnumerable<byte> bytesToBeSend = ExtractBytesToBeSend(firmwareBlock);
            // Start, end and unknown types have already returned, so this catches any other
            // non-data record whose Length is 2. Non-data records of other lengths fall through to
            // the chunking below.
            if (firmwareBlock.BlockType != FirmwareBlockType.Data && firmwareBlock.Length == BootBaseTelegramLength)
            {
                //We have boot base record.
                return new List<Telegram>() { new Telegram(FirmwareBlockPart.Lower, TelegramType.BootBase, bytesToBeSend.ToArray()) };
            }

            var telegramType = TelegramType.Normal;
            // A full 16-byte data block gives 2 address bytes plus 16 data bytes = 18, so Normal.
            // A block with Length 8 gives 1 length byte + 2 + 8 = 11, so Short.
            if (bytesToBeSend.Count() < SingleLineLength)
            {
                telegramType = TelegramType.Short;
            }

            // The chunk index decides the half: 0 is Lower, 1 is Upper, 2 is Lower again. For the
            // 11-byte short block the chunks are 9 and 2 bytes, and the second is padded with
            // seven zeros.
            return bytesToBeSend.Partition(SingleTelegramSize)
                                      .Select((b, index) =>
                                                  {
                                                      byte[] data = b.ToArray();
                                                      FirmwareBlockPart firmwareBlockPart = (index % 2 == 0) ? FirmwareBlockPart.Lower : FirmwareBlockPart.Upper;
                                                      if (data.Length == SingleTelegramSize)
                                                      {
                                                          return new Telegram(firmwareBlockPart, telegramType, data);
                                                      }
                                                      return new Telegram(firmwareBlockPart, telegramType, AlignWithZeros(data, SingleTelegramSize));
                                                  });
        }

        private byte[] AlignWithZeros(byte[] input, int expectedLength)
        {
            if (input.Length >= expectedLength)
            {
                return input;
            }

            IEnumerable<byte> zeros = Enumerable.Repeat<byte>(0,expectedLength - input.Length);
            return input.Concat(zeros).ToArray();
        }

        private byte[] ExtractBytesToBeSend(FirmwareBlock firmwareBlock)
        {
            // BitConverter writes the address in the machine's byte order, low byte first on
            // little-endian hardware; for example, 0xC000 becomes 0x00, 0xC0.
            var bytesToBeSend = BitConverter.GetBytes(firmwareBlock.Address).ToArray().Concat(firmwareBlock.Data).ToArray();
            if (firmwareBlock.IsShortBlock)
            {
                // Only data or unknown blocks under 16 bytes get the length prefix, so start and
                // end records never do; their telegrams are also not padded.
                bytesToBeSend = new byte[] { firmwareBlock.Length }.Concat(bytesToBeSend).ToArray();
            }

            return bytesToBeSend;
        }
    }
}
