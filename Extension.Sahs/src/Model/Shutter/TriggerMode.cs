namespace Extension.Elvotix.Model.Shutter
{
    public enum TriggerMode
    {
        ReferenceMovement,       // Reference movement
        TravelDetection,         // Travel detection
        Unavailable = 255
    }
}
