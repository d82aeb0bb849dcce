namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the service for reading parameters.
    ///<para>- ReadValueOneChannel (0x01); </para>
    ///<para>- WriteValueOneChannel (0x81);</para>
    ///<para>- ReadValueFreeList (0x02);</para>
    ///<para>- WriteValueFreeList (0x82);</para>
    ///<para>- ReadSequence (0x03);</para>
    ///<para>- ReadString (0x04);</para>
    ///<para>- WriteSequence (0x83);</para>
    ///<para>- ReadValueOl (0x05);</para>
    ///<para>- ReadValueOcl (0x06).</para>
    /// </summary>
    public enum ParameterServiceIdentifier
    {
        ReadValueOneChannel = 0x01,
        WriteValueOneChannel = 0x81,
        ReadValueFreeList = 0x02,
        WriteValueFreeList = 0x82,
        ReadSequence = 0x03,
        ReadString = 0x04,
        WriteSequence = 0x83,
        ReadValueOl = 0x05,
        ReadValueOcl = 0x06
    }
}
