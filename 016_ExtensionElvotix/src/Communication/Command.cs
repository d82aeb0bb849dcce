namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the command type.
    /// </summary>
    public enum Command
    {
        ReadBinaryBlock = 0x00,
        ReadMemoryChunk = 0x01,
        ReadRequestClientSession = 0x02,
        ReadClientSessionInfo = 0x03,

        ReadSelectedFunction = 0x04,
        ReadParameterOneChannel = 0x05,
        ReadParameterMultipleChannel = 0x06,
        ReadSecuritySettings = 0x07,
        ReadChannelOutputValue = 0x08,
        WriteChannelInputValue = 0x09,
        ReadStateValue = 0x0A,
        ReadValueOcl = 0x0B
    }
}
