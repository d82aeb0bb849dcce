namespace lanleLor.SBus
{
    /// <summary>
    /// SBus1 is set to 0, so it is the enum's default value, and SBus3 follows as 1.
    /// </summary>
    public enum SBusType
    {
        SBus1 = 0,
        SBus3
    }
}
