/*
 * Text log sink; the states pass it lines about sent telegrams and boot states.
 */
namespace lanleLor.Wzs.FirmwareUpdate
{
    public interface IFirmwareUpdateLogger
    {
        void Log(string message);
    }
}
