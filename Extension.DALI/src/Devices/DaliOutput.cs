/*
 * Keeps the per-output state of one DALI line. It holds fixed-size arrays of slave configurations
 * and groups, sized at construction, plus the latest used-address, slave-failure and lamp-failure
 * frames, which callers assign. Conflict checks walk the used device ids from UsedAddresses and
 * compare each slave's discovered and configured emergency state, and its addressing mode against
 * group membership. Configuration updates swap entries by index but keep the current IsEnabled.
 * Most per-device methods index the slave or group array directly, so an index at or beyond the
 * size given to the constructor throws.
 */
using Extension.DALI.Communication;
using Extension.DALI.Model;
using Extension.DALI.Model.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extension.DALI.Devices
{
    public class DaliOutput
    {
        /// <summary>
        /// There is one entry per slave index, and UpdateSlaveConfiguration replaces entries
        /// wholesale.
        /// </summary>
        private readonly SlaveConfiguration[] _slavesConfigurations;
        private readonly DaliGroup[] _daliGroups;

        public byte OutputIndex { get; }
        public bool AutomaticAddressingActive { get; set; }
        public bool GroupConflict { get; private set; }
        /// <summary>
        /// Null means no used-address frame yet, and both conflict methods then report nothing.
        /// </summary>
        public CommunicationEvent UsedAddresses { get; set; }
        public CommunicationEvent SlaveFailures { get; set; }
        public CommunicationEvent LampFailures { get; set; }

        public IEnumerable<SlaveConfiguration> SlavesConfigurations => this._slavesConfigurations;
        public IEnumerable<DaliGroup> DaliGroups => this._daliGroups;

        public DaliOutput(byte outputIndex, byte numberOfSlaves, byte numberOfGroups)
        {
            this.OutputIndex = outputIndex;

            _slavesConfigurations = new SlaveConfiguration[numberOfSlaves];
            // Each slave configuration and group is created with this output's index and its own
            // position.
            _slavesConfigurations = Enumerable.Range(0, numberOfSlaves).Select(slaveIt => new SlaveConfiguration(outputIndex, (byte)slaveIt)).ToArray();
            _daliGroups = Enumerable.Range(0, numberOfGroups).Select(groupIndex => new DaliGroup(outputIndex, (byte)groupIndex)).ToArray();
        }

        public bool UpdateGroupConflictsInformation(IEnumerable<int> addressesWithConflict)
        {
            // The flag becomes true when any used device id is in addressesWithConflict. For
            // example, used ids {1, 4} and conflicts {4} give true. The assignment's value is
            // returned, so the caller gets the new flag.
            bool newGroupConflictValue = UsedAddresses?.RawData != null && UsedAddresses.UsedDevicesIds.Any(i => addressesWithConflict.Contains((byte)i));

            return GroupConflict = newGroupConflictValue;
        }

        public IEnumerable<byte> GetDevicesWithConflicts()
        {
            if (UsedAddresses?.RawData == null)
            {
                return Enumerable.Empty<byte>();
            }

            List<byte> result = new List<byte>();
            // Each used device id indexes the slave array, so ids must be below the slave count.
            foreach (int deviceId in UsedAddresses.UsedDevicesIds)
            {
                bool isEmergencyDevice = _slavesConfigurations[deviceId].EmergencyDeviceDiscovered;
                EmergencyConfiguration emergencyConfiguration = _slavesConfigurations[deviceId].EmergencyConfiguration;

                if (isEmergencyDevice && emergencyConfiguration == EmergencyConfiguration.ConfiguredToBeEmergencyDevice)
                {
                    // A device both discovered and configured as emergency skips the emergency
                    // check and the group check as well.
                    continue;
                }

                // A conflict is a mismatch between discovered and configured emergency state.
                // Other EmergencyConfiguration values never count.
                bool emergencyConflictDetected = (isEmergencyDevice && emergencyConfiguration == EmergencyConfiguration.NotConfiguredToBeEmergencyDevice) ||
                                                 (!isEmergencyDevice && emergencyConfiguration == EmergencyConfiguration.ConfiguredToBeEmergencyDevice);

                if (emergencyConflictDetected)
                {
                    result.Add((byte)deviceId);
                }

                bool isDeviceInAnyGroup = _daliGroups.Any(dg => dg.Slaves.Contains((byte)deviceId));
                SlaveMode slaveMode = _slavesConfigurations[deviceId].SlaveModeConfiguration;

                // In a group while set to slave addressing, or in no group while set to group
                // addressing, counts as a conflict. Other modes never conflict. A device failing
                // both checks is added twice.
                bool groupConflictDetected = (isDeviceInAnyGroup && slaveMode == SlaveMode.SlaveAddressing) ||
                                             (!isDeviceInAnyGroup && slaveMode == SlaveMode.GroupAddressing);

                if (groupConflictDetected)
                {
                    result.Add((byte)deviceId);
                }
            }

            return result;
        }

        public void ClearFlagsNameReadIsScheduled()
        {
            foreach (SlaveConfiguration sc in SlavesConfigurations)
            {
                // Slave entries are null-checked here, but group configurations are not.
                if (sc != null)
                {
                    sc.NameReadIsScheduled = false;
                }
            }

            foreach (DaliGroup daliGroup in DaliGroups)
            {
                daliGroup.GroupConfiguration.NameReadIsScheduled = false;
            }
        }

        public IEnumerable<DaliGroup> GetGroupsWithNotReadName()
        {
            // Only a null name counts as not yet read. The query is lazy and reflects names at
            // enumeration time.
            return _daliGroups.Where(g => g.GroupConfiguration.Name == null);
        }

        public void UpdateIsEmergencyDeviceFlag(byte deviceId, bool isEmergencyDevice)
        {
            _slavesConfigurations[deviceId].EmergencyDeviceDiscovered = isEmergencyDevice;
        }

        public bool CheckIfDeviceIsAssignedToSomeGroup(byte deviceId, out DaliGroup daliGroup)
        {
            // Returns the first group in index order that contains the device. The out value is
            // null when no group does.
            daliGroup = _daliGroups.FirstOrDefault(dg => dg.Slaves.Contains(deviceId));

            return daliGroup != null;
        }

        public bool CheckIfDeviceIsEmergencyDeviceDetectedInRuntime(byte deviceId)
        {
            SlaveConfiguration itemConfig = _slavesConfigurations[deviceId];

            // A null entry reads as not discovered.
            return (itemConfig != null) && (itemConfig.EmergencyDeviceDiscovered);
        }

        public IEnumerable<SlaveConfiguration> GetEmergencyDevicesDiscoveredInRuntime()
        {
            return this._slavesConfigurations.Where(ic => ic.EmergencyDeviceDiscovered);
        }

        public string GetName(byte itemIndex, GroupOrDevice groupOrDevice)
        {
            // Device reads the slave array, and any other value reads the group at that index.
            return groupOrDevice == GroupOrDevice.Device
                ? _slavesConfigurations[itemIndex].Name
                : DaliGroups.ElementAt(itemIndex).GroupConfiguration.Name;
        }

        public void NotifyDeviceThatItIsConfiguredInEtsToBeEmergencyDevice(byte device)
        {
            _slavesConfigurations[device].EmergencyConfiguration = EmergencyConfiguration.ConfiguredToBeEmergencyDevice;
        }

        public void SetSlaveEnabledFlag(byte device, bool flag)
        {
            // True selects slave addressing and false selects group addressing, which
            // GetDevicesWithConflicts later checks against group membership.
            _slavesConfigurations[device].SlaveModeConfiguration = flag ? SlaveMode.SlaveAddressing : SlaveMode.GroupAddressing;
        }

        public void UpdateSlaveConfiguration(SlaveConfiguration itemConfiguration)
        {
            // An index past the array is ignored without notice.
            if (itemConfiguration.Index >= _slavesConfigurations.Length)
            {
                return;
            }

            // The incoming object takes the stored IsEnabled, so its own IsEnabled value is
            // discarded.
            itemConfiguration.IsEnabled = _slavesConfigurations[itemConfiguration.Index].IsEnabled;
            _slavesConfigurations[itemConfiguration.Index] = itemConfiguration;
        }

        public void UpdateGroupConfiguration(GroupConfiguration itemConfiguration)
        {
            if (itemConfiguration.Index >= _daliGroups.Length)
            {
                return;
            }

            // Same rule as for slaves. The configuration is set on the existing DaliGroup object,
            // which stays in the array.
            itemConfiguration.IsEnabled = this.DaliGroups.ElementAt(itemConfiguration.Index).GroupConfiguration.IsEnabled;
            this.DaliGroups.ElementAt(itemConfiguration.Index).GroupConfiguration = itemConfiguration;
        }

        public bool GroupExists(byte groupIndex)
        {
            DaliGroup group = _daliGroups[groupIndex];

            return group.IsActive;
        }

        public void AddToGroup(byte groupIndex, byte slaveIndex)
        {
            DaliGroup group = _daliGroups[groupIndex];

            group.AddSlave(slaveIndex);
        }

        public void RemoveFromGroup(byte groupIndex, byte slaveIndex)
        {
            DaliGroup group = _daliGroups[groupIndex];

            group.RemoveSlave(slaveIndex);
        }

        /// <summary>
        /// Returns the same group object stored in the array, after its membership has been
        /// updated.
        /// </summary>
        public DaliGroup UpdateGroupMembership(byte groupIndex, IEnumerable<int> slavesIndexes)
        {
            DaliGroup group = _daliGroups[groupIndex];

            group.UpdateMembership(slavesIndexes);

            return group;
        }
    }
}
