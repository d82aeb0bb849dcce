/*
 * Sends the firmware telegrams to the bootloader, one per call of PerformAction, and returns
 * itself while data remains. On the first call it builds a queue from the generator's telegrams.
 * Each call then sends the current telegram, reports progress and reads the boot state. That reply
 * decides whether the same telegram is resent, the next one is taken, the update fails or
 * BootEndState takes over. The queue, the current telegram and the counters live in the instance,
 * so the caller must keep calling the returned object.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Wzs.Firmware;
using lanleLor.Wzs.Localization;

namespace lanleLor.Wzs.FirmwareUpdate.States
{
    /// <summary>
    /// Stan odpowiedzialny za proces aktualizacji firmware
    /// </summary>
    public class BootDataState : FirmwareUpdaterStateBase
    {
        /// <summary>
        /// Built on the first call only and drained as the device acknowledges telegrams; it is
        /// never rebuilt.
        /// </summary>
        private Queue<Telegram> _telegrams;
        /// <summary>
        /// Changes only on a WaitingForNextTelegram reply, so after RepeatLastTelegram the next
        /// call sends the same telegram again.
        /// </summary>
        private Telegram _currentTelegram;
        
        private int _totalNumberOfTelegrams;
        /// <summary>
        /// Counts acknowledged telegrams, not sends, so resent telegrams don't raise it.
        /// </summary>
        private int _numberOfSentTelegrams;

        public BootDataState(IBootLoaderCommunication bootLoaderCommunication, IFirmwareTelegramGenerator firmwareTelegramGenerator, IFirmwareUpdateProgressLogger firmwareUpdateProgressLogger) 
            : base(bootLoaderCommunication, firmwareTelegramGenerator, firmwareUpdateProgressLogger)
        {
        }

        public override IFirrmwareUpdaterState PerformAction(Firmware.Firmware firmware, IFirmwareUpdateLogger logger)
        {
            if (_telegrams == null)
            {
                // Skip(1) leaves the first generated telegram out of both the queue and the total.
                // If the generator yields one telegram or none, the Dequeue below throws
                // InvalidOperationException.
                var firmwareTelegrams = FirmwareTelegramGenerator.GenerateTelegrams(firmware).Skip(1);
                _telegrams = new Queue<Telegram>(firmwareTelegrams);
                _totalNumberOfTelegrams = _telegrams.Count;
            }

            if (_currentTelegram == null)
            {
                _currentTelegram = _telegrams.Dequeue();
            }

            FirmwareUpdateProgressLogger.CurrentAction = LocalizableStrings.Messages["SendingData"].ToString();
            BootLoaderCommunication.SendTelegram(_currentTelegram);
            ReportProgress();

            // The count is logged before it is raised, so the first telegram shows as 0/total;
            // bytes print as two-digit hex, for example 10 as 0x0A.
            logger.Log($"WZ/S: Sent telegram {_numberOfSentTelegrams}/{_totalNumberOfTelegrams}: {string.Join(",", _currentTelegram.Data.Select(b=>"0x"+b.ToString("X2")))}");

            var bootState = BootLoaderCommunication.GetBootState();

            logger.Log($"WZ/S: Boot state: {bootState}");

            if (bootState == BootState.RepeatLastTelegram)
            {
                return this;
            }

            if (bootState == BootState.ErrorWhileWritingRestartBootMode)
            {
                logger.Log($"WZ/S: Error: boot state: { bootState}");
                return new ErrorState(BootLoaderCommunication, FirmwareUpdateProgressLogger);
            }
            
            // This check comes before the dequeue below, so after the last telegram only a
            // WaitingForNextTelegram reply ends the data phase.
            if (_telegrams.Count == 0 && bootState == BootState.WaitingForNextTelegram)
            {
                _numberOfSentTelegrams = _totalNumberOfTelegrams;
                ReportProgress();
                return new BootEndState(BootLoaderCommunication, FirmwareUpdateProgressLogger);
            } 
            
            if (bootState == BootState.WaitingForNextTelegram)
            {
                _numberOfSentTelegrams++;
                _currentTelegram = _telegrams.Dequeue();
                return this;
            }

            // Reached only when the reply is WaitingForSensorResposne,
            // NotInBootMode or a value outside the enum.
            throw new Exceptions.WzsException($"WZ/S: Unknown device state ({bootState})");
        }

        private void ReportProgress()
        {
            // Example: 50 of 200 telegrams acknowledged gives 25.00 and the text "25.00% (50/200
            // lines sent)".
            FirmwareUpdateProgressLogger.Progress = ((double) _numberOfSentTelegrams/(double) _totalNumberOfTelegrams) * 100.0;
            FirmwareUpdateProgressLogger.ProgressRendered = FirmwareUpdateProgressLogger.Progress.ToString("F2") + "% (" +
                           _numberOfSentTelegrams + "/" + _totalNumberOfTelegrams + " lines sent)";
        }
    }
}
