namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the service for reading input and output devices.
    ///<para>- ReadOC (0x01);</para>
    ///<para>- WriteOC (0x81);</para>
    ///<para>- ReadConnections (0x02);;</para>
    ///<para>- AssignConnections (0x82);;</para>
    ///<para>- DeleteConnections (0x83);;</para>
    ///<para>- InsertConnections (0x84);;</para>
    ///<para>- ReadFL (0x05);;</para>
    ///<para>- WriteFl (0x85);</para>
    ///<para>- SimulateWriteOC (0x86);</para>
    ///<para>- SimulateWriteFL (0x87).</para>
    /// </summary>
    public enum InputOutputServiceIdentifier
    {
        ReadOC = 0x01,
        WriteOC = 0x81,
        ReadConnections = 0x02,
        AssignConnections = 0x82,
        DeleteConnections = 0x83,
        InsertConnections = 0x84,
        ReadFL = 0x05,
        WriteFl = 0x85,
        SimulateWriteOC = 0x86,
        SimulateWriteFL = 0x87
    }
}
