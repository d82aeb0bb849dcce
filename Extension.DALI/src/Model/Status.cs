/*
 * Builds a read-only status snapshot for a group or device from a gateway status byte. There are
 * two factories because the byte is laid out differently in the older and newer formats. The
 * private constructor forces creation through them, and each factory leaves the fields its format
 * lacks at their defaults.
 */
#region

using System;

#endregion

namespace Extension.DALI.Model
{
    public class Status
    {
        public GroupOrDevice GroupOrDevice { get; private set; }

        public byte Channel { get; private set; }

        public int Number { get; private set; }

        public AdditionalFunctionStatus AdditionalFunctionStatus { get; private set; }

        public AdditionalFunctionStatus StaircaseLightingStatus { get; private set; }

        public bool BaseBrightnessActive { get; private set; }

        public bool BlockStatus { get; private set; }

        public bool ForcedOperationStatus { get; private set; }

        public bool BurnIn { get; private set; }

        public bool OnOff { get; private set; }

        private Status()
        {
        }

        /// <summary>
        /// Always marks the result as a group, and leaves BaseBrightnessActive, BlockStatus and
        /// OnOff false.
        /// </summary>
        public static Status CreateStatusForOldDaliDevice(byte channelNumber,
                                                            byte itemNumber, byte statusByte, Configuration.GroupConfiguration groupConfiguration)
        {
            // Bits 0-1 are mapped through the switch rather than cast, so 3 becomes
            // BasisBrightness. The switch covers all four values of the two-bit field, so the
            // Empty start value is always replaced.
            byte additionalFunctionStatus = (byte) (statusByte & 3);
            AdditionalFunctionStatus status = AdditionalFunctionStatus.Empty;
            switch (additionalFunctionStatus)
            {
                case 0:
                    status = AdditionalFunctionStatus.Inactive;
                    break;

                case 1:
                    status = AdditionalFunctionStatus.Standby;
                    break;

                case 2:
                    status = AdditionalFunctionStatus.Active;
                    break;

                case 3:
                    status = AdditionalFunctionStatus.BasisBrightness;
                    break;
            }

            // Bits 2-3 are cast straight to the enum, unlike bits 0-1, so their numbering follows
            // AdditionalFunctionStatus itself. Bit 4 is not read, bit 5 is forced operation and
            // bit 6 is burn-in.
            AdditionalFunctionStatus staircaseLightingStatus = (AdditionalFunctionStatus) ((statusByte >> 2) & 3);

            return new Status
                       {
                           Number = itemNumber,
                           GroupOrDevice = GroupOrDevice.Group,
                           Channel = channelNumber,
                           AdditionalFunctionStatus = status,
                           StaircaseLightingStatus = staircaseLightingStatus,
                           ForcedOperationStatus = ((statusByte >> 5) & 1) == 1,
                           BurnIn = ((statusByte >> 6) & 1) == 1
                       };
        }

        /// <summary>
        /// In the newer format, bits 0-1 are cast to the status enum and bit 3 is base brightness.
        /// Bits 4 to 7 are block, forced operation, burn-in and on/off, and bit 2 is not read. For
        /// example, 0x92 gives status 2 with the block and on flags set.
        /// </summary>
        public static Status CreateStatusForNewDaliDevice(byte channelNumber,
                                                            byte itemNumber,
                                                          GroupOrDevice groupOrDevice, byte configurationByte)
        {
            return new Status
                       {
                           Number = itemNumber,
                           GroupOrDevice = groupOrDevice,
                           Channel = channelNumber,
                           AdditionalFunctionStatus = (AdditionalFunctionStatus) (configurationByte & 3),
                           BaseBrightnessActive = (configurationByte & 8) == 8,
                           BlockStatus = (configurationByte & 16) == 16,
                           ForcedOperationStatus = (configurationByte & 32) == 32,
                           BurnIn = ((configurationByte & 64) >> 6) == 1,
                           OnOff = ((configurationByte & 128) >> 7) == 1
                       };
        }

        public override string ToString()
        {
            return $"Ch: {Channel}, Type: {GroupOrDevice}, Number: {Number}, additional function: {AdditionalFunctionStatus}, block status: {BlockStatus}, forced operation: {ForcedOperationStatus}";
        }
    }
}
