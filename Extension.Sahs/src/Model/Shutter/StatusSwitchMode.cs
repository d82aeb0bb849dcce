namespace Extension.Elvotix.Model.Shutter
{
    public enum StatusSwitchMode
    {
        Closed1Opened0,    // Closed=1, Opened=0
        Closed0Opened1     // Closed=0, Opened=1
    }
}
