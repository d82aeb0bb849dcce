/*
 * Shared base of the update states, which stores the bootloader link, telegram generator and
 * progress logger given to the constructor and exposes them read-only to subclasses. Each state's
 * PerformAction returns the state for the next step. IsFinalState stays false unless a subclass
 * sets it, and it tells the caller when to stop.
 */
namespace lanleLor.Wzs.FirmwareUpdate.States
{
    /// <summary>
    /// Bazowa klasa dla stanów aktualizacji firmware
    /// </summary>
    public abstract class FirmwareUpdaterStateBase : IFirrmwareUpdaterState
    {
        public abstract IFirrmwareUpdaterState PerformAction(Firmware.Firmware firmware, IFirmwareUpdateLogger logger);

        protected IBootLoaderCommunication BootLoaderCommunication { get; private set; }

        /// <summary>
        /// Null in BootEndState, BootDoneState and ErrorState, which pass null to this constructor;
        /// only states built with a generator may use it.
        /// </summary>
        protected Firmware.IFirmwareTelegramGenerator FirmwareTelegramGenerator { get; private set; }

        protected IFirmwareUpdateProgressLogger FirmwareUpdateProgressLogger { get; private set; }

        public bool IsFinalState { get; protected set; }

        protected FirmwareUpdaterStateBase(IBootLoaderCommunication bootLoaderCommunication, Firmware.IFirmwareTelegramGenerator firmwareTelegramGenerator, IFirmwareUpdateProgressLogger firmwareUpdateProgressLogger)
        {
            BootLoaderCommunication = bootLoaderCommunication;
            FirmwareTelegramGenerator = firmwareTelegramGenerator;
            FirmwareUpdateProgressLogger = firmwareUpdateProgressLogger;
        }
    }
}
