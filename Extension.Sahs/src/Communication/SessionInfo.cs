namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies, if session is running
    ///<para>- NoSessionIsRunning (0x00); </para>
    ///<para>- SessionIsRunningWithReadAccess (0x01);</para>
    ///<para>- SessionIsRunningWithReadWriteAccess (0x02). </para>
    /// </summary>
    public enum SessionInfo
    {
        NoSessionIsRunning = 0x00,
        SessionIsRunningWithReadAccess = 0x01,
        SessionIsRunningWithReadWriteAccess = 0x02
    }
}
