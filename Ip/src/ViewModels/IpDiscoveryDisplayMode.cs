/*
 * What the IP devices tab shows: the list of devices found, or their unicast groups.
 */
namespace lanleLor.Ip.ViewModels
{
    public enum IpDiscoveryDisplayMode
    {
        DevicesList,
        UnicastGroups
    }
}
