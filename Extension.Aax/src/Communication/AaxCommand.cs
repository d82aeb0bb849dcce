/*
 * Command codes used to name operations, and command ids sent after the 0x32 header of
 * value-setting frames.
 */
namespace lanleLor.Aax.Communication
{
    public enum AaxCommand
    {
        RdDevData = 0x0B,
        RdChData = 0x0f,
        RdSceneData = 0x10,
        RdStateData = 0x11,
        SetInternalValue = 0x32,
        ReadSceneConfig = 0xFD,
        ReadOutputChannelConfig = 0xFE,
        ReadDeviceConfig = 0xFF
    }

    public enum CommandId : byte
    {
        SetInputValueCmdId = 0x0A,
        SetOutputValueCmdId = 0x0B,
        SetSceneValueCmdId = 0x23
    }
}
