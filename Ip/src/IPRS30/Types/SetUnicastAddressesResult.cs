/*
 * The outcome of writing a device's unicast table.
 */
namespace lanleLor.Ip.IPRS30.Types
{
    public enum SetUnicastAddressesResult
    {
        Success,
        TooManyAddresses,
        DeviceNotReachable,
        Error
    }
}
