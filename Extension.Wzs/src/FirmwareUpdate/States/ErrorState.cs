/*
 * Terminal state for a failed update, entered from BootStartState on NotInBootMode and from
 * BootDataState on a write error. It marks itself final and PerformAction returns itself, so
 * repeated calls change nothing.
 */
namespace lanleLor.Wzs.FirmwareUpdate.States
{
    /// <summary>
    /// Stan końcowy wnoszący informację o tym, że operacja update'u zakończyła się błędem.
    /// </summary>
    public class ErrorState : FirmwareUpdaterStateBase
    {
        public ErrorState(IBootLoaderCommunication bootLoaderCommunication, IFirmwareUpdateProgressLogger firmwareUpdateProgressLogger) : base(bootLoaderCommunication, null, firmwareUpdateProgressLogger)
        {
            IsFinalState = true;
        }

        public override IFirrmwareUpdaterState PerformAction(Firmware.Firmware firmware, IFirmwareUpdateLogger logger)
        {
            return this;
        }
    }
}
