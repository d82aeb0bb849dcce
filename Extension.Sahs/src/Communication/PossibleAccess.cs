namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the possible checks access.
    ///<para>- NoAccess (→ 0x00);</para>
    ///<para>- ReadAccess (→ 0x01);</para>
    ///<para>- ReadWriteAccess (→ 0x02).</para>
    /// </summary>
    public enum PossibleAccess
    {
        NoAccess = 0x00,
        ReadAccess = 0x01,
        ReadWriteAccess = 0x02
    }
}
