/*
 * The two modes of the IP devices tab: finding devices, or updating their firmware.
 */
namespace lanleLor.Ip.Interfaces
{
    public enum IpViewMode
    {
        Discovery,
        FirmwareUpdate
    }
}
