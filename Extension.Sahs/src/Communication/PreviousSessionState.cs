namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the state of session
    ///<para>- NoSessionWasRunning (0x00); </para>
    ///<para>- SessionWasRunningWithReadAccess (0x01);</para>
    ///<para>- SessionWasRunningWithReadWriteAccess (0x02); </para>
    /// </summary>
    public enum PreviousSessionState
    {
        NoSessionWasRunning = 0x00,
        SessionWasRunningWithReadAccess = 0x01,
        SessionWasRunningWithReadWriteAccess = 0x02
    }
}
