/*
 * Shared sizes, resource-table addresses and property-name strings for the gateway code. They
 * describe 32 channels of five sensor slots each, a 160-entry signal-strength table polled in
 * parts of 10, and four-byte sensor IDs addressed inside 256-byte items.
 */
namespace lanleLor.EnOcean
{
    public class Consts
    {
        public const int ReadResourceTableCommonObject = 4;
        public const int ReadResourceTableCommonProperty = 204;

        public const int NumberOfChipsPerChannel = 5;
        public const int NumberOfChannels = 32;
        /// <summary>
        /// 5 * 32 = 160 entries, so ScheduleChannelRefresh issues 160 / 10 = 16 periodic strength
        /// reads.
        /// </summary>
        public const int TelegramFieldStrengthTableSize = NumberOfChipsPerChannel * NumberOfChannels;
        public const int TelegramFieldStrengthTablePartSize = 10;
        public const int NumberOfBytesPerChipId = 4;
        public const int NumberOfBytesInChipIdsResponse = NumberOfChipsPerChannel * NumberOfBytesPerChipId;
 
        /// <summary>
        /// Chip-ID byte positions are split into an item number and an offset by this size.
        /// </summary>
        internal const int ItemSize = 256;
        internal const int ChipIdResourceTableIndex = 9;
 
        internal const string TelegramRxIndicatorPart0 = "TelegramRxIndicatorPart0";
        internal const string TelegramRxIndicatorPart1 = "TelegramRxIndicatorPart1";
        internal const string TelegramFieldStrengthPreffix = "TelegramFieldStrengthPart";
        internal const string ReadChipIdPropertyPreffix = "ReadChipIds";
        internal const string ReadDeviceInfoProperty = "ReadDeviceInfo";
    }
}
