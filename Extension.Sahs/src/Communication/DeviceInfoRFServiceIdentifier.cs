namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the service for reading communication info.
    ///<para>- ReadNeighbourhoodTable (0x01); </para>
    ///<para>- ReadConfiguration (0x02);;</para>
    ///<para>- WriteConfiguration (0x82);;</para>
    ///<para>- ReadRoutes (0x03);;</para>
    ///<para>- WriteRoutes (0x83);;</para>
    ///<para>- ReadChannelFieldStrength (0x04);;</para>
    ///<para>- WriteChannel (0x85);;</para>
    ///<para>- WriteTxPower (0x86). </para>
    /// </summary>
    public enum DeviceInfoRFServiceIdentifier
    {
        ReadNeighbourhoodTable = 0x01,
        ReadConfiguration = 0x02,
        WriteConfiguration = 0x82,
        ReadRoutes = 0x03,
        WriteRoutes = 0x83,

        ReadChannelFieldStrength = 0x04,
        WriteChannel = 0x85,
        WriteTxPower = 0x86
    }
}
