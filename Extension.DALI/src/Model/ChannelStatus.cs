/*
 * Unpacks a channel's status flags from one raw byte, bit 0 upward into the eight flags in
 * declaration order. An optional second byte fills four more flags from its low four bits. The
 * three-argument constructor runs the two-argument one first, so the extended flags stay false
 * when only one byte is given.
 */
namespace Extension.DALI.Model
{
    public class ChannelStatus
    {
        public byte ChannelNumber { get; }

        public bool AutoGroup16Enabled { get; }
        public bool AutoAddressingEnabled { get; }
        public bool TestButtonManualOperationLocked { get; }
        public bool TestModeManualOperationActive { get; }
        public bool AuxVoltageFail { get; }
        public bool DaliVoltageFail { get; }
        public bool MoreThan64EvgsDetected { get; }
        public bool BurnInStatus { get; }

        // Second status byte of the newer gateways
        public bool BallastWithoutShortAddressDetected { get; }
        public bool FaultsToAcknowledgePresent { get; }
        public bool DeviceTypeConflictsDetected { get; }
        public bool StandbyShutdownActive { get; }

        public ChannelStatus(byte channelNumber, byte rawValue, byte extendedRawValue)
            : this(channelNumber, rawValue)
        {
            BallastWithoutShortAddressDetected = (extendedRawValue & 1) == 1;
            // Each test masks one bit and shifts it down to compare it with 1. For example, an
            // extended byte of 0x0A sets FaultsToAcknowledgePresent and StandbyShutdownActive.
            FaultsToAcknowledgePresent = ((extendedRawValue & 2) >> 1) == 1;
            DeviceTypeConflictsDetected = ((extendedRawValue & 4) >> 2) == 1;
            StandbyShutdownActive = ((extendedRawValue & 8) >> 3) == 1;
        }

        public ChannelStatus(byte channelNumber, byte rawValue)
        {
            ChannelNumber = channelNumber;
            AutoGroup16Enabled = (rawValue & 1) == 1;
            AutoAddressingEnabled = ((rawValue & 2) >> 1) == 1;
            TestButtonManualOperationLocked = ((rawValue & 4) >> 2) == 1;
            TestModeManualOperationActive = ((rawValue & 8) >> 3) == 1;
            AuxVoltageFail = ((rawValue & 16) >> 4) == 1;
            DaliVoltageFail = ((rawValue & 32) >> 5) == 1;
            MoreThan64EvgsDetected = ((rawValue & 64) >> 6) == 1;
            BurnInStatus = ((rawValue & 128) >> 7) == 1;
        }
    }
}
