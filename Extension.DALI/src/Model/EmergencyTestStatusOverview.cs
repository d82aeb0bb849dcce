/*
 * Splits one status byte into parts. Bits 0-2 give the test type, bits 3-4 the status, and bits 5,
 * 6 and 7 the manual-trigger, rest-mode and inhibit flags. For example, 0x5A gives type 2, status
 * 3 and rest mode.
 */
namespace Extension.DALI.Model
{
    public class EmergencyTestStatusOverview
    {
        public EmergencyTestType EmergencyTestType { get; }

        public EmergencyTestStatus EmergencyTestStatus { get; }

        public bool TestHasBeenManuallyTriggered { get; }

        public bool RestModeActive { get; }
        public bool InhibitModeActive { get; }

        public EmergencyTestStatusOverview(byte rawData)
        {
            EmergencyTestType = (EmergencyTestType) (rawData & 7);
            EmergencyTestStatus = (EmergencyTestStatus) ((rawData & 0x18) >> 3);
            TestHasBeenManuallyTriggered = (rawData & 0x20) == 0x20;
            RestModeActive = (rawData & 0x40) == 0x40;
            InhibitModeActive = (rawData & 0x80) == 0x80;
        }
    }
}
