/*
 * Emergency capabilities byte of one emergency converter (DALI part 202, query emergency features).
 * Bit 0: integral emergency control gear, bit 1: maintained control gear, bit 2: switched maintained
 * control gear, bit 3: auto test capability, bit 4: adjustable emergency level.
 */
namespace Extension.DALI.Model
{
    public class EmergencyCapabilities
    {
        public byte Channel { get; }

        public byte DeviceIndex { get; }

        public byte RawValue { get; }

        public bool SwitchedMaintainedControlGear => (RawValue & 0x04) != 0;

        public bool AutoTest => (RawValue & 0x08) != 0;

        public bool AdjustableEmergencyLevel => (RawValue & 0x10) != 0;

        public EmergencyCapabilities(byte channel, byte deviceIndex, byte rawValue)
        {
            Channel = channel;
            DeviceIndex = deviceIndex;
            RawValue = rawValue;
        }
    }
}
