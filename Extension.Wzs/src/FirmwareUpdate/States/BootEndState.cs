/*
 * Waits for the device after the last telegram is sent. It sets the waiting message, blocks the
 * calling thread for 8000 ms, sets the done message and moves to BootDoneState.
 */
using System.Threading;
using lanleLor.Wzs.Localization;

namespace lanleLor.Wzs.FirmwareUpdate.States
{
    /// <summary>
    /// Stan oczekujący na urządzenie po wysłaniu wszystkich danych aktualizacji firmware
    /// </summary>
    public class BootEndState : FirmwareUpdaterStateBase
    {
        public BootEndState(IBootLoaderCommunication bootLoaderCommunication, IFirmwareUpdateProgressLogger firmwareUpdateProgressLogger) : base(bootLoaderCommunication, null, firmwareUpdateProgressLogger)
        {
        }

        public override IFirrmwareUpdaterState PerformAction(Firmware.Firmware firmware, IFirmwareUpdateLogger logger)
        {
            FirmwareUpdateProgressLogger.CurrentAction = LocalizableStrings.Messages["WaitingForWesa"].ToString();
            // Nothing is read from the device during this wait; only elapsed time decides the move
            // to the next state.
            Thread.Sleep(8000);
            FirmwareUpdateProgressLogger.CurrentAction = LocalizableStrings.Messages["Done"].ToString();
            return new BootDoneState(BootLoaderCommunication, FirmwareUpdateProgressLogger);
        }
    }
}
