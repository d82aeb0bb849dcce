namespace Extension.DALI.Model
{
    /// <summary>
    /// Outcomes of an emergency test, with Ended as value 0.
    /// </summary>
    public enum EmergencyTestResult
    {
        Ended,
        Error,
        Timeout,
        NotPassed,
        BatteryOperatingLifeTooShort
    }
}
