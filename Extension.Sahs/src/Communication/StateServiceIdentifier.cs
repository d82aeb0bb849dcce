namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the service for reading current state of device
    ///<para>- ReadValue_OC (0x01);</para>
    ///<para>- WriteValue_OC (0x81);</para>
    ///<para>- ReadValue_FL (0x02);</para>
    ///<para>- WriteValue_FL (0x82);</para>
    ///<para>- ReadValue_OI (0x03).</para>
    /// </summary>
    public enum StateServiceIdentifier
    {
        ReadValue_OC = 0x01,
        WriteValue_OC = 0x81,
        ReadValue_FL = 0x02,
        WriteValue_FL = 0x82,
        ReadValue_OI = 0x03,
    }
}
