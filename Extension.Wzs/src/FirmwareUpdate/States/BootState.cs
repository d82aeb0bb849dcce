/*
 * Device replies with fixed byte values. BootStartState and BootDataState branch on these, and
 * neither gives WaitingForSensorResposne a case of its own.
 */
namespace lanleLor.Wzs.FirmwareUpdate.States
{
    /// <summary>
    /// Enumerates possible state of device uppon firmware update.
    /// </summary>
    public enum BootState : byte
    {
        WaitingForNextTelegram = 0x00,
        RepeatLastTelegram = 0x01,
        ErrorWhileWritingRestartBootMode = 0x02,
        WaitingForSensorResposne = 0x03,
        NotInBootMode = 0x04
    }
}
