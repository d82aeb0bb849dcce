namespace Extension.DALI.Model
{
    /// <summary>
    /// Emergency roles of a device. DaliOutput compares only ConfiguredToBeEmergencyDevice and
    /// NotConfiguredToBeEmergencyDevice.
    /// </summary>
    public enum EmergencyConfiguration
    {
        Irrelevant,
        ConfiguredToBeEmergencyDevice,
        NotConfiguredToBeEmergencyDevice,
        AssignedToEmergency,
        DeviceIsNotEmergencyType,
        EmergencyInhibited,
        IgnoreEmergency,
        NonSelfTestAbleWithFixTest,
        NormalLight
    }
}
