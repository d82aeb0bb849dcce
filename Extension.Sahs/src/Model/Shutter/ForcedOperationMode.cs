namespace Extension.Elvotix.Model.Shutter
{
    public enum ForcedOperationMode
    {
        Deactivated = 0,
        Activated1Bit0Active = 1,          // Activated (1 Bit; 0 = Active)
        Activated1Bit1Active = 2,          // Activated (1 Bit; 1 = Active)
        Activated2Bit = 3,                 // Activated (2 Bit)
        Inactive = Deactivated
    }
}
