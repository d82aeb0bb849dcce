/*
 * Puts the device into bootloader mode by sending the boot-start command, waiting for the device
 * to switch and then reading the boot state to pick the next step. WaitingForNextTelegram hands
 * over to BootBaseState and NotInBootMode gives ErrorState. Every other reply returns this state,
 * so the next call sends boot start again.
 */
using System.Threading;
using lanleLor.Wzs.Localization;

namespace lanleLor.Wzs.FirmwareUpdate.States
{
    /// <summary>
    /// Stan wymagany aby wykonaæ bezpieczne rozpoczêcie wysy³ania danych aktualizacji firmware
    /// </summary>
    public class BootStartState : FirmwareUpdaterStateBase
    {
        
        /// <summary>
        /// Milliseconds the thread sleeps between sending boot start and asking for the boot state.
        /// </summary>
        private const int TimeForDeviceToEnterBootMode = 3000;

        public BootStartState(IBootLoaderCommunication bootLoaderCommunication, Firmware.IFirmwareTelegramGenerator firmwareTelegramGenerator, IFirmwareUpdateProgressLogger firmwareUpdateProgressLogger) : base(bootLoaderCommunication, firmwareTelegramGenerator, firmwareUpdateProgressLogger)
        {
        }

        public override IFirrmwareUpdaterState PerformAction(Firmware.Firmware firmware, IFirmwareUpdateLogger logger)
        {
            // wyslij polecenie umozliwiajace wejscie w tryb bootloader
            BootLoaderCommunication.SendBootStart();
            FirmwareUpdateProgressLogger.CurrentAction = LocalizableStrings.Messages["SendingBootStart"].ToString();
            logger.Log($"Sent boot start");

            // opoznienie na przetworzenie danych przez PIC'a
            Thread.Sleep(TimeForDeviceToEnterBootMode);

            // sprawdz czy urzadzenie wejslo w tryb bootloader
            var bootState = BootLoaderCommunication.GetBootState();
            logger.Log($"Boot state: {bootState}");

            if (bootState == BootState.WaitingForNextTelegram)
            {
                return new BootBaseState(BootLoaderCommunication, FirmwareTelegramGenerator, FirmwareUpdateProgressLogger);
            }

            // Repeat and write-error replies keep this state, so boot start is simply sent once
            // more on the next call.
            if (bootState == BootState.RepeatLastTelegram || bootState == BootState.ErrorWhileWritingRestartBootMode)
            {
                return this;
            }

            if (bootState == BootState.NotInBootMode)
            {
                return new ErrorState(BootLoaderCommunication, FirmwareUpdateProgressLogger);
            }

            // Covers WaitingForSensorResposne and any value outside the enum, which also retry.
            return this;
        }
    }
}
