/*
 * Keeps the unicast groups of the devices found on the network and changes them: create a group
 * from selected devices, extend it by further devices, remove devices or a whole group; and checks
 * the rules a group and its name must keep.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using lanleLor.Ip.Interfaces;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Utils;

namespace lanleLor.Ip.IPRS30
{
    public interface IUnicastGroupManager
    {
        ObservableCollection<UnicastGroup> UnicastGroups { get; }

        IEnumerable<Tuple<IUnicastDevice, SetUnicastAddressesResult>> CreateUnicastGroup(IEnumerable<IUnicastDevice> devices, string unicastGroupName);

        IEnumerable<Tuple<IUnicastDevice, SetUnicastAddressesResult>> ExtendUnicastGroup(IEnumerable<IIPDevice> devices);

        IEnumerable<Tuple<IUnicastDevice, SetUnicastAddressesResult>> RemoveUnicastDevicesFromGroup(params IUnicastDevice[] devices);

        void RemoveUnicastGroup(UnicastGroup unicastGroup);

        void RemoveUnicastDeviceFromGroup(UnicastGroup unicastGroup, IPAddress ipAddress);

        bool CheckIfCanUnicastGroupCanBeExtended(IEnumerable<IIPDevice> devices);

        bool CheckIfDeviceIsReachable(IPAddress ipAddress);

        bool CheckIfDeviceIsPresentInCatalogue(IPAddress ipAddress);

        void UpdateDevicesCatalogue(IIPDevice device);

        IEnumerable<IUnicastDevice> GetReachableDevices(IEnumerable<IPAddress> ipAddresses);

        IEnumerable<MessageWithLevel> CheckAllRules(IEnumerable<IUnicastDevice> devices);

        IEnumerable<MessageWithLevel> CheckProposedUnicastGroupName(IEnumerable<IUnicastDevice> devices, string unicastGroupName);
    }
}
