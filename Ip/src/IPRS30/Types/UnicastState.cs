/*
 * Whether a device's unicast mode is switched on.
 */
namespace lanleLor.Ip.IPRS30.Types
{
    public enum UnicastState
    {
        Unknown,
        UnicastIsInactive,
        UnicastIsActive
    }
}
