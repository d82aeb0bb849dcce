/*
 * A device with a unicast table: the addresses of the other members of its unicast group, to which
 * it sends its telegrams directly.
 */
using System.Collections.Generic;
using System.Net;
using lanleLor.Ip.IPRS30.Types;

namespace lanleLor.Ip.IPRS30
{
    public interface IUnicastDevice : IUpdateableDevice
    {
        UnicastGroup UnicastGroup { get; set; }

        UnicastState UnicastState { get; }

        bool IsInUnicastGroup { get; }

        int NumberOfSupportedUnicastAddresses { get; }

        string GroupName { get; set; }

        string[] UnicastAddresses { get; set; }

        SetUnicastAddressesResult SetUnicastAddresses(params IPAddress[] ipAddresses);

        SetUnicastAddressesResult SetUnicastAddresses(IEnumerable<string> ipAddressesWithPorts);

        SetUnicastAddressesResult AddIPAddressToUnicastAddresses(params IPAddress[] ipAddress);

        SetUnicastAddressesResult HandleUnicastAddressesAssignment(IEnumerable<IUnicastDevice> ipDevices, string unicastGroupName);

        SetUnicastAddressesResult RemoveAddressesFromUnicastTable(IEnumerable<IPAddress> ipAddresses);

        SetUnicastAddressesResult RemoveFromUnicastGroup();
    }
}
