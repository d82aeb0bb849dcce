/*
 * The state of a firmware updater.
 */
namespace lanleLor.Ip.IPRS30.Types
{
    public enum FirmwareUpdaterState
    {
        Idle,
        Updating,
        Finished,
        Cancelled,
        Error
    }
}
