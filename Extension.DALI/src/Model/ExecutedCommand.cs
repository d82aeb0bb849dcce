/*
 * Gateway commands that are executed (written after the execute command byte 0x08).
 */
namespace Extension.DALI.Model
{
    public enum ExecutedCommand : byte
    {
        SwitchAllDevicesWithAddressAToAddressB = 1,
        AddDeviceToGroup = 0x0A,
        RemoveFromGroup = 0x0B,
        SetLevelOrSwitch = 190,
        ResetReggulablePhysicalMinLevel = 240
    }
}
