namespace Extension.DALI.Model
{
    /// <summary>
    /// Thirteen distinct states of an emergency test, with IdleEnded as the default value 0 and no
    /// aliases.
    /// </summary>
    public enum EmergencyTestStatus
    {
        IdleEnded,
        Pending,
        Running,
        Interrupted,
        FunctionTestNotYetExecuted,
        BatteryDurationTestNotYetExecuted,
        PerformPossible,
        DoneAndSuccessful,
        TestCompleted,
        TestFailed,
        Ready,
        Done,
        TestStoppedSuccessfully
    }
}
