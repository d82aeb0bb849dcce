/*
 * Reports whether a test type involves the battery: partial endurance, full endurance and battery
 * request count, and any other type does not.
 */
namespace Extension.DALI.Model
{
    public static class EmergencyTestTypeExtensionMethods
    {
        public static bool IsBatteryRelated(this EmergencyTestType emergencyTestType)
        {
            return emergencyTestType == EmergencyTestType.PartialEnduranceTest
                   || emergencyTestType == EmergencyTestType.EnduranceTest
                   || emergencyTestType == EmergencyTestType.BatteryRequest;
        }
    }
}
