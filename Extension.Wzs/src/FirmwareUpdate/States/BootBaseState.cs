/*
 * Sends the boot-base telegram built from the firmware's first block and lets the boot state read
 * back choose what happens next. The outcome is the data phase, the same step again, the error
 * state, or a WzsException for any other state.
 */
using lanleLor.Wzs.Firmware;
using lanleLor.Wzs.Model;
using System.Linq;

using lanleLor.Wzs.Exceptions;
using lanleLor.Wzs.Localization;

using System;

namespace lanleLor.Wzs.FirmwareUpdate.States
{
    public class BootBaseState : FirmwareUpdaterStateBase
    {
        public BootBaseState(IBootLoaderCommunication bootLoaderCommunication, IFirmwareTelegramGenerator firmwareTelegramGenerator, IFirmwareUpdateProgressLogger firmwareUpdateProgressLogger)
                : base(bootLoaderCommunication, firmwareTelegramGenerator, firmwareUpdateProgressLogger)
        {
        }

        public override IFirrmwareUpdaterState PerformAction(Firmware.Firmware firmware, IFirmwareUpdateLogger logger)
        {
            Telegram bootBase = GetBaseAddressAndDataFromStartRecord(firmware);

            FirmwareUpdateProgressLogger.CurrentAction = LocalizableStrings.Messages["SendingBootBase"].ToString();
            // Sent as TelegramType.BootBase, which the real bootloader link writes to its
            // boot-base property.
            BootLoaderCommunication.SendTelegram(bootBase);
            logger.Log(string.Format("WZ/S: Sent boot base ({0})", string.Join( ",", bootBase.Data.Select(b => "0x" + b.ToString("X2")))));
            BootState bootState = BootLoaderCommunication.GetBootState();
            if (bootState == BootState.WaitingForNextTelegram)
            {
                return new BootDataState(BootLoaderCommunication, FirmwareTelegramGenerator, FirmwareUpdateProgressLogger);
            }
            else if (bootState == BootState.RepeatLastTelegram)
            {
                // Returning this makes the updater's loop build and send the same telegram again.
                return this;
            }
            else if (bootState == BootState.NotInBootMode || bootState == BootState.ErrorWhileWritingRestartBootMode)
            {
                return new ErrorState(BootLoaderCommunication, FirmwareUpdateProgressLogger);
            }

            throw new WzsException(String.Format("WZ/S: Unknown boot loader state ({0})", bootState));
        }

        private Telegram GetBaseAddressAndDataFromStartRecord(Firmware.Firmware firmware)
        {
            // Uses the first block whatever its type, and an empty block list makes First throw
            // InvalidOperationException. A first block at address 0x1234 with data 0xAB gives
            // 0x34,0x12,0xAB on little-endian hardware.
            var firmwareBlock = firmware.Blocks.First();
            return new Telegram(FirmwareBlockPart.Lower, TelegramType.BootBase, BitConverter.GetBytes(firmwareBlock.Address).Concat(firmwareBlock.Data).ToArray());
        }
    }
}
