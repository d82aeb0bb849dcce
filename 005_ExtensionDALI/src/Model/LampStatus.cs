namespace Extension.DALI.Model
{
    public enum LampStatus
    {
        None,
        On,
        Off,
        LampFailure,
        SlaveFailure
    }
}
