/*
 * Builds one GroupViewModel per group the device offers per output. Each group's address list is
 * then filled from that output's configuration, picked by the parent's channel. A device with no
 * groups leaves the collection empty, NoOfColumns at 0 and Last null.
 */
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extension.DALI.ViewModels
{
    public class GroupsCollectionViewModel : CollectionViewModelBase<GroupViewModel>
    {
        // FIELDS
        private readonly AddressesAndGroupsViewModel _parent;

        // PROPERTIES
        public int NoOfColumns { get; }

        public GroupViewModel Last { get; }

        // CTORS
        public GroupsCollectionViewModel(AddressesAndGroupsViewModel parent, Interfaces.IDaliDevice daliDevice)
        {
            _parent = parent;

            if (daliDevice.NumberOfGroupsPerOutput == 0)
            {
                return;
            }

            // Only the group at index count − 1 is marked as the last one, and every group reads
            // its name on demand.
            Enumerable.Range(0, daliDevice.NumberOfGroupsPerOutput).ToList().ForEach(i => Add(new GroupViewModel((byte)i, daliDevice, _parent, i == daliDevice.NumberOfGroupsPerOutput - 1, readNameOnDemand: true)));
            // Exactly 8 groups fit in one column; any other count, e.g. 16, gets two.
            NoOfColumns = daliDevice.NumberOfGroupsPerOutput == 8 ? 1 : 2;
            Last = this[daliDevice.NumberOfGroupsPerOutput - 1];
            InitializeGroups(daliDevice);
        }

        // METHODS
        internal void InitializeGroups(Interfaces.IDaliDevice daliDevice)
        {
            foreach (var item in daliDevice.Outputs.ElementAt(_parent.Channel).DaliGroups)
            {
                // Membership is replaced, not merged, and each change fires the group's
                // CollectionChanged so its LampStatus is recomputed. Groups missing from
                // DaliGroups keep their current addresses.
                this[item.GroupIndex].Addresses.Clear();
                this[item.GroupIndex].Addresses.AddRange(item.Slaves.Select(slaveIndex => (int)slaveIndex));
            }
        }

        public override string ToString()
        {
            return string.Join(" | ", this.Select(i => i.ToString()));
        }
    }
}
