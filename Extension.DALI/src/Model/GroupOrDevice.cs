/*
 * Classifies items as devices or groups, and gives an item type with aliases.
 */
namespace Extension.DALI.Model
{
    public enum GroupOrDevice
    {
        /// <summary>
        /// Device 0 and Group 1 match the bit-7 flag that the event-args factories cast to this
        /// enum.
        /// </summary>
        Device = 0,
        Group = 1,
        DEVICE = Device,
        GROUP = Group,
        IsDevice = Device,
        Slave = Device
    }

    /// <summary>
    /// Slave and Device alias DaliDevice (1). Instance (3) and SpecialDevice (4) are set
    /// explicitly.
    /// </summary>
    public enum ItemType
    {
        Group = 0,
        DaliDevice = 1,
        EmergencyDevice = 2,
        Slave = DaliDevice,
        Device = DaliDevice,
        Emergency = EmergencyDevice,
        EmergencyLightingBallast = EmergencyDevice,
        Instance = 3,
        SpecialDevice = 4
    }
}
