/*
 * Terminal state for a successful update: the constructor marks it final and PerformAction returns
 * itself, so the update loop can stop on IsFinalState. It needs no telegram generator and passes
 * null for it.
 */
namespace lanleLor.Wzs.FirmwareUpdate.States
{
    /// <summary>
    /// Stan koñcowy wnoszący informację o tym, że operacja update'u się zakończyła.
    /// </summary>
    public class BootDoneState : FirmwareUpdaterStateBase
    {
        public BootDoneState(IBootLoaderCommunication bootLoaderCommunication, IFirmwareUpdateProgressLogger firmwareUpdateProgressLogger) : base(bootLoaderCommunication, null, firmwareUpdateProgressLogger)
        {
            IsFinalState = true;
        }

        public override IFirrmwareUpdaterState PerformAction(Firmware.Firmware firmware, IFirmwareUpdateLogger logger)
        {
            //Nie robimy nic, bo i tak nie ma gdzie pójœæ dalej
            return this;
        }
    }
}
