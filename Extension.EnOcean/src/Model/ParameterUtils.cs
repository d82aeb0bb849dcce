/*
 * Converts between channel and slot positions and the names and entries of the chunked
 * field-strength table. In that table an entry sits at slot * 32 + channel, and each named part
 * holds 10 entries.
 */
using lanleLor.EnOcean.Interfaces;
using Knx.Falcon;
using System;
using System.Collections.Generic;

namespace lanleLor.EnOcean.Model
{
    static class ParameterUtils
    {
        /// <summary>
        /// Channel 5, slot 2 gives (2 * 32 + 5) / 10 = 6, so the name is
        /// "TelegramFieldStrengthPart6".
        /// </summary>
        internal static string GetTelegramFieldStrengthPropertyNameForChip(int channelIndex, int chipIndex)
        {
            var calculatedParameterIndexWithNotYetModifiedChannels = (chipIndex * Consts.NumberOfChannels + channelIndex) / Consts.TelegramFieldStrengthTablePartSize;
            return Consts.TelegramFieldStrengthPreffix + calculatedParameterIndexWithNotYetModifiedChannels;
        }

        internal static int CalculateAbsolueIndexOfChip(int channelIndex, int relativeToChannelChipIndex)
        {
            return channelIndex * Consts.NumberOfChipsPerChannel + relativeToChannelChipIndex;
        }

        /// <summary>
        /// Parses the part number from the name and walks its entries starting at part * 10. For
        /// each non-zero value, the remainder by 32 is the channel and the quotient is the slot,
        /// returned as channel * 5 + slot. Part 3 with a non-zero value at position 4 is entry 34,
        /// which is channel 2, slot 1, result 11. A name with no number after the prefix makes
        /// int.Parse throw.
        /// </summary>
        internal static IEnumerable<int> CalculateAbsoluteIndexesOfChipsWithNonZeroSignalStrengths(string telegramFieldStrengthProperty, int[] rawSignalStrengths)
        {
            int telegramFieldStrengthParameterId = int.Parse(telegramFieldStrengthProperty.Replace(Consts.TelegramFieldStrengthPreffix, String.Empty));
            int telegramFieldStrengthIterator = telegramFieldStrengthParameterId * Consts.TelegramFieldStrengthTablePartSize;
            foreach (int raw_signal_strength in rawSignalStrengths)
            {
                if (raw_signal_strength != 0)
                {
                    var relativeChannelChipIndex = telegramFieldStrengthIterator % Consts.NumberOfChannels;
                    var chipIndex = telegramFieldStrengthIterator / Consts.NumberOfChannels;
                    yield return CalculateAbsolueIndexOfChip(relativeChannelChipIndex, chipIndex);
                }
                telegramFieldStrengthIterator++;
            }
        }

    }
}
