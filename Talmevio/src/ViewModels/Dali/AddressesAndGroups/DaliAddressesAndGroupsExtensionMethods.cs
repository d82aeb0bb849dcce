/*
 * Provides helpers on the addresses-and-groups view model for reading and changing group
 * membership and lamp state. Membership is read from each group's Addresses id list, and the last
 * group gets special handling both when auto assignment to it is on and when it is selected.
 * Changes go back through the view model's AddRemoveAddressToGroup, DeselectCurrentTile and
 * OnSlavesInGroup, and SwitchOnAutoAssignmentToLastGroup also publishes a group-changed event.
 */
namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
    using Base;
    using System.Collections.Generic;
    using System.Linq;
    using Communication.Events;
    using Extension.DALI.Model;

    public static class DaliAddressesAndGroupsExtensionMethods
    {
        /// <summary>
        /// Only addresses in SlaveFailure are touched: they lose monitoring and their lamp status
        /// returns to None, while all other states stay as they are.
        /// </summary>
        public static void DetectBallasts(this DaliAddressesAndGroupsViewModel addressesAndGroups)
        {
            addressesAndGroups.Addresses
                .Where(i => i.LampStatus == LampStatus.SlaveFailure)
                .ToList().ForEach(i =>
                {
                    i.IsMonitored = false;
                    i.LampStatus = LampStatus.None;
                });
        }

        /// <summary>
        /// With auto assignment on, the last group is left out, so an address that belongs only to
        /// that group counts as being in no group.
        /// </summary>
        public static List<DaliGroupViewModel> GetGroupsContainingBallast(this DaliAddressesAndGroupsViewModel addressesAndGroups, TileViewModel address)
        {
            IEnumerable<DaliGroupViewModel> groups;
            if (!addressesAndGroups.AutoAssignmentToLastGroup)
            {
                groups = addressesAndGroups.Groups;
            }
            else
            {
                groups = addressesAndGroups.Groups.Where(i => !i.IsTheLastGroup);
            }

            // Membership is matched by id: address.Id is searched for in each group's id list.
            return groups.Where(i => i.Addresses.Contains(address.Id)).ToList();
        }

        private static bool HasLamp(TileViewModel address)
        {
            switch (address.LampStatus)
            {
                case LampStatus.On:
                case LampStatus.Off:
                case LampStatus.LampFailure:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Follows the same last-group rule as GetGroupsContainingBallast.
        /// </summary>
        public static bool BallastIsInAnyGroup(this DaliAddressesAndGroupsViewModel addressesAndGroups, TileViewModel address)
        {
            return addressesAndGroups.GetGroupsContainingBallast(address).Any();
        }

        public static int? GetGroupsCount(this DaliAddressesAndGroupsViewModel addressesAndGroups, DaliAddressViewModel address)
        {
            // Returns null when there are no groups at all, which differs from 0 for an address in
            // none of them; unlike the helpers above, this count always includes the last group.
            return !addressesAndGroups.Groups.Any() ? (int?)null : addressesAndGroups.Groups.Count(i => i.Addresses.Contains(address.Id));
        }

        /// <summary>
        /// Returns each id listed in more than one group once; for groups {1,2} and {2,3}, only 2
        /// is returned. The query runs only when it is enumerated.
        /// </summary>
        public static IEnumerable<int> FindDuplicates(this DaliAddressesAndGroupsViewModel addressesAndGroups)
        {
            return addressesAndGroups.Groups.SelectMany(i => i.Addresses)
                                     .GroupBy(i => i)
                                     .Where(e => e.Count() > 1)
                                     .Select(e => e.Key);
        }

        public static void SwitchOffAllBallasts(this DaliAddressesAndGroupsViewModel addressesAndGroups)
        {
            // Only On becomes Off; failure and None states are left unchanged.
            addressesAndGroups.Addresses.Where(e => e.LampStatus == LampStatus.On).ToList().ForEach(i => i.LampStatus = LampStatus.Off);
            addressesAndGroups.DeselectCurrentTile();
        }

        public static void RemoveAddressFromAllGroups(this DaliAddressesAndGroupsViewModel addressesAndGroups, DaliAddressViewModel address, bool sendCommand)
        {
            // The group list is already a List, so removing memberships does not disturb the loop.
            addressesAndGroups.GetGroupsContainingBallast(address).ForEach((i) => addressesAndGroups.AddRemoveAddressToGroup(address, i, sendCommand));
        }

        public static bool HasLastGroupSelected(this DaliAddressesAndGroupsViewModel addressesAndGroups)
        {
            // Checks Last for null before reading Selected, so a collection with no last group
            // returns false.
            return addressesAndGroups.Groups.Last != null && addressesAndGroups.Groups.Last.Selected;
        }

        public static void SwitchOnAutoAssignmentToLastGroup(this DaliAddressesAndGroupsViewModel addressesAndGroups)
        {
            // Ids 0 to 63 that appear in no group are handed to the last group; if the groups hold
            // only 0 and 5, the other 62 ids are assigned. The event then names the last group as
            // both of its arguments.
            var groups = addressesAndGroups.Groups.SelectMany(i => i.Addresses).Distinct();
            var allAddresses = Enumerable.Range(0, 64);
            var ballastsNotInAGroup = allAddresses.Except(groups);

            var groupBallastChanged = addressesAndGroups.Groups.Last;
            addressesAndGroups.OnSlavesInGroup(new Response() { UsedDeviceIds = ballastsNotInAGroup.ToList() }, addressesAndGroups.Groups.Last.Id);
            addressesAndGroups.EventAggregator.GetEvent<DaliGroupChangedEvent>().Publish(new GroupChangedEventArgs(groupBallastChanged, groupBallastChanged));
        }
    }
}
