namespace Extension.DALI.Model
{
    public enum AdditionalFunctionStatus
    {
        Inactive,
        Standby = 2,
        Active,
        BasisBrightness,
        Empty,
        None
    }
}
