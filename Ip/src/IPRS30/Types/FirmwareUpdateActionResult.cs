/*
 * The state of one step of a firmware update.
 */
namespace lanleLor.Ip.IPRS30.Types
{
    public enum FirmwareUpdateActionResult
    {
        InProgress,
        Succeeded,
        Failed
    }
}
