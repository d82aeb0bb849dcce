/*
 * Kinds of telegram: normal, short, boot base and end.
 */
namespace lanleLor.Wzs.Firmware
{
    public enum TelegramType
    {
        Normal,
        Short,
        BootBase,
        End
    }
}
