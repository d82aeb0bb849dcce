/*
 * Device object property ids; 0xD0 and 0xD1 repeat values used in ChannelObjectPropertyId, so a
 * bare number doesn't tell which enum it belongs to.
 */
namespace Extension.Elvotix.Communication
{
    public enum DeviceObjectPropertyId
    {
        DeviceInfo = 0xD0,
        Parameter = 0xD1,
        DataPoints = 0xDA,
        FirmwareUpdate = 0xF0,
        DebugInterface = 0xF2,
    }
}
