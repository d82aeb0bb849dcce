namespace Extension.Elvotix.Model.Shutter
{
    public enum OperatingMode
    {
        BlindShutterWithSlatAdjustment,               // Blind / Shutter with slat adjustment
        BlindShutterWithoutSlatAdjustment,            // Blind / Shutter without slat adjustment
        BlindShutter = BlindShutterWithSlatAdjustment,
        Percentage = BlindShutterWithSlatAdjustment
    }
}
