/*
 * Whether an address of a unicast table belongs to a device found on the network.
 */
namespace lanleLor.Ip.IPRS30
{
    public enum AddressState
    {
        Ok,
        Error
    }
}
