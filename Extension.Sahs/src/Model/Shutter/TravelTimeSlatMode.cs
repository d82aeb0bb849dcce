namespace Extension.Elvotix.Model.Shutter
{
    public enum TravelTimeSlatMode
    {
        DurationOfSlatAdjustment,         // Duration of slat adjustment / Stop command while slat adjustment
        TotalDurationForSlatTurning       // Total duration for slat turning
    }
}
