namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the service for debug control .
    ///<para>- ReadTraceLevel (0x01); </para>
    ///<para>- SetTraceLevel (0x82);;</para>
    ///<para>- EmibInjection (0x83). </para>
    /// </summary>
    public enum DebugInterfaceServiceIdentifier
    {
        ReadTraceLevel = 0x01,
        SetTraceLevel = 0x82,
        EmibInjection = 0x83
    }
}
