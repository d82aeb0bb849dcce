namespace Extension.DALI.Model
{
    /// <summary>
    /// Dimming and blinking modes. The aliases reuse values 0 to 2, and ContinousBlink continues at
    /// 3.
    /// </summary>
    public enum DimmingMode
    {
        Switching,
        Dimming,
        Blinking,
        SwitchingMode = Switching,
        DimmingMode = Dimming,
        BlinkingMode = Blinking,
        Flashing = Blinking,
        ContinousBlink,
        Linear,
        Direct,
        None,
        NotSet,
        Off
    }
}
