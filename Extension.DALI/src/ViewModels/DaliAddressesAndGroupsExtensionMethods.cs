/*
 * Extension methods over the addresses-and-groups view model that change lamp status across all
 * addresses and answer group membership questions. When AutoAssignmentToLastGroup is on, the
 * single-ballast membership checks skip the last group, so membership there does not count.
 * GetGroupsCount and FindDuplicates always look at every group.
 */
using System.Collections.Generic;
using System.Linq;

namespace Extension.DALI.ViewModels
{
    public static class DaliAddressesAndGroupsExtensionMethods
    {
        public static void DetectBallasts(this AddressesAndGroupsViewModel addressesAndGroups)
        {
            // Every Off lamp becomes NotPresent and unmonitored; ToList takes the snapshot that
            // List.ForEach needs.
            addressesAndGroups.Addresses.Where(i => i.LampStatus == global::Extension.DALI.Model.LampStatus.Off).ToList().ForEach(i =>
            {
                i.IsMonitored = false;
                i.LampStatus = global::Extension.DALI.Model.LampStatus.NotPresent;
            });
        }

        internal static List<GroupViewModel> GetGroupsContainingBallast(this AddressesAndGroupsViewModel addressesAndGroups, TileViewModel address)
        {
            var groups = addressesAndGroups.AutoAssignmentToLastGroup
                ? addressesAndGroups.Groups.Where(i => !i.IsTheLastGroup)
                : addressesAndGroups.Groups;
            // An address held by groups 1 and 3 yields exactly those two groups, in Groups order.
            return groups.Where(i => i.Addresses.Contains(address.Id)).ToList();
        }

        internal static bool BallastIsInAnyGroup(this AddressesAndGroupsViewModel addressesAndGroups, TileViewModel address)
        {
            return GetGroupsContainingBallast(addressesAndGroups, address).Any();
        }

        internal static int? GetGroupsCount(this AddressesAndGroupsViewModel addressesAndGroups, DeviceAddressViewModel address)
        {
            // Returns null rather than 0 when there are no groups at all, which keeps no groups
            // apart from zero membership.
            if (!addressesAndGroups.Groups.Any())
            {
                return null;
            }
            
            return addressesAndGroups.Groups.Count(i => i.Addresses.Contains(address.Id));
        }

        public static IEnumerable<int> FindDuplicates(this AddressesAndGroupsViewModel addressesAndGroups)
        {
            // This is a deferred query: groups holding {1,2}, {2,3} and {2} yield 2 once, and each
            // new enumeration reads the groups as they are then.
            return addressesAndGroups.Groups.SelectMany(i => i.Addresses)
                .GroupBy(i => i)
                .Where(e => e.Count() > 1)
                .Select(e => e.Key);
        }

        public static void SwitchOffAllBallasts(this AddressesAndGroupsViewModel addressesAndGroups)
        {
            // Only lamps that are On change, to OffByBroadcast; the current tile is deselected
            // afterwards.
            addressesAndGroups.Addresses.Where(e => e.LampStatus == global::Extension.DALI.Model.LampStatus.On).ToList().ForEach(i =>
            {
                i.LampStatus = global::Extension.DALI.Model.LampStatus.OffByBroadcast;
            });
            addressesAndGroups.DeselectCurrentTile();
        }

        internal static void RemoveAddressFromAllGroups(this AddressesAndGroupsViewModel addressesAndGroups, DeviceAddressViewModel address, bool sendCommand)
        {
            // The group list is built before any removal, so the loop runs over a fixed list even
            // if a removal changes group contents.
            GetGroupsContainingBallast(addressesAndGroups, address).ForEach(i => { addressesAndGroups.AddRemoveAddressToGroup(address, i, sendCommand); });
        }

        public static bool HasLastGroupSelected(this AddressesAndGroupsViewModel addressesAndGroups)
        {
            // Checks Last for null before reading Selected, so it returns false when there is no
            // last group.
            return addressesAndGroups.Groups.Last != null && addressesAndGroups.Groups.Last.Selected;
        }
    }
}
