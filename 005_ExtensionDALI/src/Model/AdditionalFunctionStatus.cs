namespace Extension.DALI.Model
{
    public enum AdditionalFunctionStatus
    {
        Inactive,
        Standby = 2,
        Active,
        BasisBrightness,
        Empty,
        None,
        Blinking,
        DaliFunctionTest,
        Deactivated,
        FunctionActiveAndMixingStarted,
        InFailure,
        NA,
        NoFunction,
        NotAvailable,
        NotFound,
        NotSupported,
        Not_Supported,
        OFF,
        ON,
        Off,
        On,
        Unavailable,
        Unknown
    }
}
