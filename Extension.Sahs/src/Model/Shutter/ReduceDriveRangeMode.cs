namespace Extension.Elvotix.Model.Shutter
{
    public enum ReduceDriveRangeMode
    {
        No,                              // No
        MoveBlindShutterUpMinusDownLimited,  // Move Blind/Shutter: Up/Down limited
        EnableLimitation                 // Enable limitation 
    }
}
