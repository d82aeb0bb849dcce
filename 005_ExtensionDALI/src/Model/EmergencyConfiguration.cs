namespace Extension.DALI.Model
{
    public enum EmergencyConfiguration
    {
        Irrelevant,
        ConfiguredToBeEmergencyDevice,
        NotConfiguredToBeEmergencyDevice
    }
}
