/*
 * Configuration conflicts a ballast can show on the outputs tab.
 */
namespace Extension.DALI.Model.Warnings
{
    public enum WarningType
    {
        AssignedToGroupButConfiguredAsSlave,
        ConfiguredAsGroupMemberButNotAssignedToGroup,
        EmergencyDetectedButNotConfiguredToBeEmergencyDevice,
        ConfiguredAsEmergencyDeviceButNoEmergencyDetected
    }
}
