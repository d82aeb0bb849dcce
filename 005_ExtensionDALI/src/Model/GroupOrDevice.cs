namespace Extension.DALI.Model
{
    public enum GroupOrDevice
    {
        Device = 0,
        Group = 1
    }

    public enum ItemType
    {
        Group = 0,
        DaliDevice = 1,
        EmergencyDevice = 2
    }
}
