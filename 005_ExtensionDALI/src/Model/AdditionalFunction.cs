namespace Extension.DALI.Model
{
    public enum AdditionalFunction
    {
        None,
        Slave,
        Sequence,
        LightController,
        Staircase
    }
}
