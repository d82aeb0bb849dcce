/*
 * Link to the device bootloader used by the update states. BootStartState calls SendBootStart and
 * BootDataState calls SendTelegram. Both then call GetBootState and pick the next state from its
 * reply.
 */
using lanleLor.Wzs.FirmwareUpdate.States;
using lanleLor.Wzs.Model;

namespace lanleLor.Wzs.FirmwareUpdate
{
    /// <summary>
    /// Abstracts all bootloader communication
    /// </summary>
    public interface IBootLoaderCommunication
    {
        /// <summary>
        /// Preforms request to device that returns operation result.
        /// </summary>
        /// <returns></returns>
        BootState GetBootState();

        /// <summary>
        /// Sends telegram to device
        /// </summary>
        /// <param name="telegram">Telegram to send.</param>
        void SendTelegram(Firmware.Telegram telegram);

        /// <summary>
        /// Starts boot mode in device
        /// </summary>
        void SendBootStart();

        BootloaderInformation ReadVersionInformation();
    }
}
