/*
 * Supplies the bootloader link that the update states use to talk to the device.
 */
using lanleLor.Wzs.FirmwareUpdate;

namespace lanleLor.Wzs.Model
{
    public interface IBootLoaderCommunicationProvider
    {
        IBootLoaderCommunication GetBootLoaderCommunication();
    }
}
