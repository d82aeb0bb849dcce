namespace Extension.DALI.Model
{
    public enum DimmingMode
    {
        Switching,
        Dimming,
        Blinking
    }
}
