namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the state of session
    ///<para>- NoAccessAndSessionIsStopped (0x00); </para>
    ///<para>- ReadAccessAndSessionIsRunning (0x01);</para>
    ///<para>- ReadWriteAccessAndSessionIsRunning (0x02); </para>
    /// </summary>
    public enum SessionState
    {
        NoAccessAndSessionIsStopped = 0x00,
        ReadAccessAndSessionIsRunning = 0x01,
        ReadWriteAccessAndSessionIsRunning = 0x02
    }
}
