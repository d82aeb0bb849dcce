/*
 * A unicast group: a name and the addresses of its members, each member holding the others in its
 * unicast table. Adding an address writes it into the tables of the members found on the network;
 * CheckUnicastGroup lists the members that cannot be reached and the tables that miss a member.
 * Every change raises UnicastGroupUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Ip.Utils;
using lanleLor.Utils;

namespace lanleLor.Ip.IPRS30
{
    /// <summary>
    /// Holds the ordered, duplicate-free member addresses of a group. Devices are resolved only
    /// through the manager's GetReachableDevices, so members not in the manager's catalogue are
    /// skipped when tables are written. Add and Repair write unicast tables. AddMember and
    /// RemoveMember change only the member list and are used by the manager after it has written
    /// the tables itself. Every path that changes the list raises UnicastGroupUpdated. Repair
    /// raises it even though it only writes tables.
    /// </summary>
    public class UnicastGroup
    {
        private readonly List<IPAddress> _ipAddresses = new List<IPAddress>();
        private readonly IUnicastGroupManager _unicastGroupManager;

        public UnicastGroup(string name, IEnumerable<IPAddress> ipAddresses, IUnicastGroupManager unicastGroupManager)
        {
            Name = name;
            _unicastGroupManager = unicastGroupManager;
            // Duplicate addresses are dropped here, and Add and AddMember keep the list free of
            // duplicates afterwards.
            _ipAddresses.AddRange(ipAddresses.Distinct());
        }

        public event EventHandler UnicastGroupUpdated;

        public string Name { get; }

        /// <summary>
        /// Returns a new string array each time, so callers cannot change the member list.
        /// </summary>
        public IEnumerable<string> IPAddresses => _ipAddresses.Select(a => a.ToString()).ToArray();

        /// <summary>
        /// A copy of the list, so callers can enumerate it while AddMember or RemoveMember changes
        /// the list.
        /// </summary>
        internal IEnumerable<IPAddress> Members => _ipAddresses.ToArray();

        internal bool Contains(IPAddress ipAddress) => _ipAddresses.Contains(ipAddress);

        public IEnumerable<Tuple<IUnicastDevice, SetUnicastAddressesResult>> Add(IPAddress ipAddress)
        {
            var results = new List<Tuple<IUnicastDevice, SetUnicastAddressesResult>>();
            // An address that is already a member gives no results and no event.
            if (Contains(ipAddress))
            {
                return results;
            }
            // Only existing members are written, before the address joins the list. The new
            // address's own device table is not written here.
            foreach (var member in _unicastGroupManager.GetReachableDevices(Members))
            {
                results.Add(Tuple.Create(member, member.AddIPAddressToUnicastAddresses(ipAddress)));
            }
            // The address joins even if some table writes failed, and the results report those
            // failures.
            _ipAddresses.Add(ipAddress);
            RaiseUpdated();
            return results;
        }

        internal void AddMember(IPAddress ipAddress)
        {
            if (!Contains(ipAddress))
            {
                _ipAddresses.Add(ipAddress);
                RaiseUpdated();
            }
        }

        internal void RemoveMember(IPAddress ipAddress)
        {
            if (_ipAddresses.Remove(ipAddress))
            {
                RaiseUpdated();
            }
        }

        public IEnumerable<MessageWithLevel> CheckUnicastGroup()
        {
            var messages = new List<MessageWithLevel>();
            var members = Members.ToArray();
            var reachable = _unicastGroupManager.GetReachableDevices(members).ToArray();
            // Members with no catalogued device are reported as warnings.
            foreach (var address in members.Where(a => reachable.All(d => !d.IPAddress.Equals(a))))
            {
                messages.Add(new MessageWithLevel
                {
                    MessageLevel = MessageLevel.Warning,
                    Message = string.Format("UnicastDeviceIsNotReachable".Localized(), address, Name)
                });
            }
            foreach (var device in reachable)
            {
                // A null table counts as empty, so every other member is reported as missing. Each
                // entry is reduced with ExtractIpAddress before it is compared with the member
                // addresses.
                var table = (device.UnicastAddresses ?? new string[0]).Select(a => a.ExtractIpAddress()).ToArray();
                // A device's own address is not expected in its table. For example, with members
                // A, B and C and B's table holding only A, one error is reported: B misses C.
                foreach (var missing in members.Where(a => !a.Equals(device.IPAddress) && !table.Contains(a)))
                {
                    messages.Add(new MessageWithLevel
                    {
                        MessageLevel = MessageLevel.Error,
                        Message = string.Format("UnicastAddressIsMissing".Localized(), device.IPAddress, missing)
                    });
                }
            }
            return messages;
        }

        /// <summary>
        /// Writes into each reachable member's table the addresses of all other members.
        /// </summary>
        public IEnumerable<Tuple<IUnicastDevice, SetUnicastAddressesResult>> Repair()
        {
            var members = Members.ToArray();
            // Each reachable device gets the addresses of all members except its own.
            var results = _unicastGroupManager.GetReachableDevices(members)
                .Select(d => Tuple.Create(d, d.SetUnicastAddresses(members.Where(a => !a.Equals(d.IPAddress)).ToArray())))
                .ToArray();
            RaiseUpdated();
            return results;
        }

        private void RaiseUpdated()
        {
            UnicastGroupUpdated?.Invoke(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
