/*
 * The unicast groups of the devices found by the searches. The catalogue holds every device found
 * (by IP address); a device that reports a group name joins (or founds) the group of that name.
 * Changing a group writes the members' unicast tables through the devices and then updates the
 * group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using lanleLor.Ip.Interfaces;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Utils;

namespace lanleLor.Ip.IPRS30
{
    /// <summary>
    /// Ties the groups to a catalogue of found devices keyed by IP address. GetReachableDevices
    /// turns addresses into device objects through that catalogue, so "reachable" here means
    /// catalogued as a unicast device. The changing methods first call the devices' table
    /// operations and then change the group's member list, and the returned tuples carry each
    /// device's result. The catalogue is read and written only under its lock.
    /// </summary>
    public class UnicastGroupManager : IUnicastGroupManager
    {
        /// <summary>
        /// The last device object reported for each address. Entries are never removed.
        /// </summary>
        private readonly Dictionary<IPAddress, IIPDevice> _catalogue = new Dictionary<IPAddress, IIPDevice>();

        public ObservableCollection<UnicastGroup> UnicastGroups { get; } = new ObservableCollection<UnicastGroup>();

        public IEnumerable<Tuple<IUnicastDevice, SetUnicastAddressesResult>> CreateUnicastGroup(IEnumerable<IUnicastDevice> devices, string unicastGroupName)
        {
            var members = devices.ToArray();
            // Every selected device gets the whole selection, including itself, and the results
            // come back in input order.
            var results = members.Select(d => Tuple.Create(d, d.HandleUnicastAddressesAssignment(members, unicastGroupName))).ToArray();
            // The group is created and registered even if some of the writes failed.
            var group = new UnicastGroup(unicastGroupName, members.Select(d => d.IPAddress), this);
            foreach (var device in members)
            {
                device.UnicastGroup = group;
            }
            UnicastGroups.Add(group);
            return results;
        }

        public IEnumerable<Tuple<IUnicastDevice, SetUnicastAddressesResult>> ExtendUnicastGroup(IEnumerable<IIPDevice> devices)
        {
            var selected = devices.OfType<IUnicastDevice>().ToArray();
            // Single throws unless the group-member devices share exactly one group, so
            // CheckIfCanUnicastGroupCanBeExtended should pass first.
            var group = selected.Where(d => d.IsInUnicastGroup).Select(d => d.UnicastGroup).Distinct().Single();
            var newDevices = selected.Where(d => !d.IsInUnicastGroup).ToArray();
            var results = new List<Tuple<IUnicastDevice, SetUnicastAddressesResult>>();
            // Existing reachable members receive all new addresses in one call, while the member
            // list still excludes the new devices.
            foreach (var member in GetReachableDevices(group.Members))
            {
                results.Add(Tuple.Create(member, member.AddIPAddressToUnicastAddresses(newDevices.Select(d => d.IPAddress).ToArray())));
            }
            // The existing reachable members plus the new devices, handed to each new device as
            // the full member set.
            var allMembers = GetReachableDevices(group.Members).Concat(newDevices).ToArray();
            foreach (var device in newDevices)
            {
                results.Add(Tuple.Create(device, device.HandleUnicastAddressesAssignment(allMembers, group.Name)));
                device.UnicastGroup = group;
                // Only the list is changed here, because the tables have already been written
                // above.
                group.AddMember(device.IPAddress);
            }
            return results;
        }

        public IEnumerable<Tuple<IUnicastDevice, SetUnicastAddressesResult>> RemoveUnicastDevicesFromGroup(params IUnicastDevice[] devices)
        {
            var results = new List<Tuple<IUnicastDevice, SetUnicastAddressesResult>>();
            // Devices outside any group are skipped and give no result.
            foreach (var device in devices.Where(d => d.IsInUnicastGroup))
            {
                // The group is read before RemoveFromUnicastGroup is called, so the address is
                // removed from the group the device belonged to.
                var group = device.UnicastGroup;
                results.Add(Tuple.Create(device, device.RemoveFromUnicastGroup()));
                // Adds one result for each remaining reachable member after the device's own
                // result.
                results.AddRange(RemoveAddressFromGroup(group, device.IPAddress));
            }
            return results;
        }

        public void RemoveUnicastGroup(UnicastGroup unicastGroup)
        {
            // Only catalogued members are told to leave, and their results are discarded. The
            // group is unregistered regardless.
            foreach (var device in GetReachableDevices(unicastGroup.Members))
            {
                device.RemoveFromUnicastGroup();
            }
            UnicastGroups.Remove(unicastGroup);
        }

        public void RemoveUnicastDeviceFromGroup(UnicastGroup unicastGroup, IPAddress ipAddress)
        {
            // A catalogued device takes the full path, including clearing its own table, through
            // its own UnicastGroup. An uncatalogued address is only removed from the given group
            // and from the other members' tables.
            var device = GetReachableDevices(new[] { ipAddress }).FirstOrDefault();
            if (device != null)
            {
                RemoveUnicastDevicesFromGroup(device);
                return;
            }
            RemoveAddressFromGroup(unicastGroup, ipAddress);
        }

        /// <summary>
        /// The group is dropped when no member is left.
        /// </summary>
        private IEnumerable<Tuple<IUnicastDevice, SetUnicastAddressesResult>> RemoveAddressFromGroup(UnicastGroup group, IPAddress ipAddress)
        {
            // The address is removed first, so the reachable members below no longer include the
            // removed device.
            group.RemoveMember(ipAddress);
            var results = GetReachableDevices(group.Members)
                .Select(member => Tuple.Create(member, member.RemoveAddressesFromUnicastTable(new[] { ipAddress })))
                .ToArray();
            if (!group.Members.Any())
            {
                UnicastGroups.Remove(group);
            }
            return results;
        }

        /// <summary>
        /// Exactly one group among the selected devices, and at least one selected device with
        /// active unicast outside any group.
        /// </summary>
        public bool CheckIfCanUnicastGroupCanBeExtended(IEnumerable<IIPDevice> devices)
        {
            var selected = devices.ToArray();
            // An empty selection, or any device that is not a unicast device, gives false. This
            // also keeps the Cast below from throwing.
            if (!selected.Any() || !selected.All(d => d is IUnicastDevice))
            {
                return false;
            }
            var unicastDevices = selected.Cast<IUnicastDevice>().ToArray();
            // For example, devices from two different groups, or only devices whose unicast is
            // inactive or unknown outside any group, give false.
            return unicastDevices.Where(d => d.IsInUnicastGroup).Select(d => d.UnicastGroup).Distinct().Count() == 1
                   && unicastDevices.Any(d => !d.IsInUnicastGroup && d.UnicastState == UnicastState.UnicastIsActive);
        }

        public bool CheckIfDeviceIsReachable(IPAddress ipAddress)
        {
            // Reachable means catalogued, and no network check is made.
            return CheckIfDeviceIsPresentInCatalogue(ipAddress);
        }

        public bool CheckIfDeviceIsPresentInCatalogue(IPAddress ipAddress)
        {
            lock (_catalogue)
            {
                // A null address gives false instead of the dictionary throwing.
                return ipAddress != null && _catalogue.ContainsKey(ipAddress);
            }
        }

        public void UpdateDevicesCatalogue(IIPDevice device)
        {
            lock (_catalogue)
            {
                _catalogue[device.IPAddress] = device;
            }
            // A device without a group name joins no group and stays in any group it was put in
            // before.
            if (device is IUnicastDevice unicastDevice && !string.IsNullOrEmpty(unicastDevice.GroupName))
            {
                var group = UnicastGroups.FirstOrDefault(g => g.Name == unicastDevice.GroupName);
                if (group == null)
                {
                    // A new group already lists the device, so the AddMember below does nothing
                    // for it. An existing group gains the address and raises its update event.
                    group = new UnicastGroup(unicastDevice.GroupName, new[] { device.IPAddress }, this);
                    UnicastGroups.Add(group);
                }
                group.AddMember(device.IPAddress);
                unicastDevice.UnicastGroup = group;
            }
        }

        public IEnumerable<IUnicastDevice> GetReachableDevices(IEnumerable<IPAddress> ipAddresses)
        {
            lock (_catalogue)
            {
                // Addresses that are not catalogued, or whose device is not a unicast device, are
                // dropped, and the order of the rest follows the input. ToArray runs the query
                // while the lock is still held.
                return ipAddresses
                    .Select(a => _catalogue.TryGetValue(a, out var device) ? device as IUnicastDevice : null)
                    .Where(d => d != null)
                    .ToArray();
            }
        }

        /// <summary>
        /// A group holds at most one device more than a table holds addresses; every device must
        /// have unicast switched on; a device already in a group is reported as a warning.
        /// </summary>
        public IEnumerable<MessageWithLevel> CheckAllRules(IEnumerable<IUnicastDevice> devices)
        {
            var selected = devices.ToArray();
            var messages = new List<MessageWithLevel>();
            // Min would throw on an empty selection, hence the Any check. For example, with tables
            // of 4 and 6 addresses the limit is 4 + 1 = 5 devices, so selecting 6 gives one error
            // that states 5.
            if (selected.Any() && selected.Length > selected.Min(d => d.NumberOfSupportedUnicastAddresses) + 1)
            {
                messages.Add(new MessageWithLevel
                {
                    MessageLevel = MessageLevel.Error,
                    Message = string.Format("UnicastGroupTooLarge".Localized(), selected.Min(d => d.NumberOfSupportedUnicastAddresses) + 1)
                });
            }
            foreach (var device in selected.Where(d => d.UnicastState != UnicastState.UnicastIsActive))
            {
                messages.Add(new MessageWithLevel
                {
                    MessageLevel = MessageLevel.Error,
                    Message = string.Format("UnicastIsNotActive".Localized(), device.IPAddress)
                });
            }
            foreach (var device in selected.Where(d => d.IsInUnicastGroup))
            {
                messages.Add(new MessageWithLevel
                {
                    MessageLevel = MessageLevel.Warning,
                    Message = string.Format("DeviceIsAlreadyInUnicastGroup".Localized(), device.IPAddress, device.UnicastGroup.Name)
                });
            }
            return messages;
        }

        public IEnumerable<MessageWithLevel> CheckProposedUnicastGroupName(IEnumerable<IUnicastDevice> devices, string unicastGroupName)
        {
            var messages = new List<MessageWithLevel>();
            // A null or empty name gives no message here.
            if (string.IsNullOrEmpty(unicastGroupName))
            {
                return messages;
            }
            // Any white-space character counts, tabs and line breaks included.
            if (unicastGroupName.Any(char.IsWhiteSpace))
            {
                messages.Add(new WhitespacesAreForbiddenErrorMessage());
            }
            // Names are compared case-sensitively, so "A" and "a" do not clash.
            if (UnicastGroups.Any(g => g.Name == unicastGroupName))
            {
                messages.Add(new RepeatedUnicastGroupNameErrorMessage(unicastGroupName));
            }
            return messages;
        }
    }
}
