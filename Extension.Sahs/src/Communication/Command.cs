/*
 * Numbers the command kinds with values from 0x00 to 0x1B, one per value except 0x02, which has
 * two names.
 */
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
        ReadValueOcl = 0x0B,

        /// <summary>
        /// Alias of ReadRequestClientSession, so both names are 0x02 and compare equal; a switch
        /// cannot list both as case labels, and turning 0x02 back into a name may give either one.
        /// </summary>
        RequestClientSession = ReadRequestClientSession,
        WriteProperty = 0x0C,
        ReadParameters = 0x0D,
        DeviceFunctionExecute = 0x0E,
        InvokePropertyFunction = 0x0F,
        Write = 0x10,
        Call = 0x11,
        WriteInputs = 0x12,
        SV = 0x13,
        DeviceFunctionGetState = 0x14,
        SetAttribute = 0x15,
        GetCore = 0x16,
        ReadProperty = 0x17,
        GV = 0x18,
        SetCommand = 0x19,
        CallFunction = 0x1A,
        ReadProperties = 0x1B
    }
}
