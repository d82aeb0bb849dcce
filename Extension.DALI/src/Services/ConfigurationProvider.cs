/*
 * Holds the group and slave configurations read for each channel, plus which slaves each group on
 * a channel contains, and answers lookups by channel and index. Groups and slaves sit in
 * separately locked sets that are searched linearly. The group-to-slaves map is keyed by a
 * (channel, group) pair. Name lookups can pass a missing name to the reader given in Initialize,
 * and the receiver methods at the end store the names that come back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.Model.Configuration;

using lanleLor.Utils;

namespace Extension.DALI.Services
{
    public class ConfigurationProvider : IConfigurationProvider, IDisposable, IItemNamesRecevier
    {
        /// <summary>
        /// Stays null until Initialize runs, and GetNameOfItem dereferences it when it schedules a
        /// read, so Initialize must come first.
        /// </summary>
        private INameReader _nameReader;
        /// <summary>
        /// ConfigurationBase does not override equality, so these sets compare by instance. Two
        /// objects for the same channel and index can therefore both be stored.
        /// </summary>
        private readonly HashSet<GroupConfiguration> _groupConfigurations = new HashSet<GroupConfiguration>();
        private readonly HashSet<SlaveConfiguration> _slaveConfigurations = new HashSet<SlaveConfiguration>();

        private readonly Dictionary<Tuple<byte, byte>, IEnumerable<int>>
            _groupOnChannelToSlavesMapping =
                new Dictionary<Tuple<byte, byte>, IEnumerable<int>>();

        public void Initialize(INameReader nameReader)
        {
            _nameReader = nameReader;
        }

        #region public interface

        /// <summary>
        /// Groups with index 16 or above are dropped without notice. The remove-then-add only
        /// matches the very same instance, because equality is by reference.
        /// </summary>
        public void AddKnxGroupConfiguration(GroupConfiguration groupItemConfiguration)
        {
            lock (_groupConfigurations)
            {
                if (groupItemConfiguration.Index >= 16)
                {
                    return;
                }

                if (_groupConfigurations.Contains(groupItemConfiguration))
                {
                    _groupConfigurations.Remove(groupItemConfiguration);
                }

                _groupConfigurations.Add(groupItemConfiguration);
            }
        }

        public GroupConfiguration GetGroupConfiguration(byte channel, byte groupNumber)
        {
            lock (_groupConfigurations)
            {
                return GetConfiguration(channel, groupNumber, _groupConfigurations);
            }
        }

        /// <summary>
        /// Keyed by a (channel, group) Tuple, which compares by value, so a later call for the same
        /// pair hits the same key.
        /// </summary>
        public void SetSlavesInGroup(byte channel, byte groupNumber, IEnumerable<int> slaves)
        {
            lock (_groupOnChannelToSlavesMapping)
            {
                _groupOnChannelToSlavesMapping.AddOrReplace(new Tuple<byte, byte>(channel, groupNumber), slaves);
            }
        }

        /// <summary>
        /// A group counts as enabled only when its stored slave list is non-empty. For example,
        /// after SetSlavesInGroup(1, 3, empty), group 3 is not returned for channel 1. The result
        /// is copied to an array before the lock is released.
        /// </summary>
        public IEnumerable<byte> GetEnabledGroups(byte channel)
        {
            lock (_groupOnChannelToSlavesMapping)
            {
                return
                    _groupOnChannelToSlavesMapping.Where(kvp => kvp.Key.Item1 == channel && kvp.Value.Any())
                        .Select(kvp => kvp.Key.Item2).ToArray();
            }
        }

        /// <summary>
        /// A pair that was never set yields an empty sequence rather than null, so callers can
        /// enumerate the result directly.
        /// </summary>
        public IEnumerable<int> GetSlavesInGroup(byte channel, byte groupNumber)
        {
            IEnumerable<int> slaves;
            if (_groupOnChannelToSlavesMapping.TryGetValue(new Tuple<byte, byte>(channel, groupNumber), out slaves))
            {
                return slaves;
            }

            return Enumerable.Empty<int>();
        }

        public SlaveConfiguration GetSlaveConfiguration(byte channel, byte slaveIndex)
        {
            lock (_slaveConfigurations)
            {
                return GetConfiguration(channel, slaveIndex, _slaveConfigurations);
            }
        }

        /// <summary>
        /// Unlike groups, adding the same instance a second time throws instead of replacing it.
        /// </summary>
        public void AddSlaveConfiguration(SlaveConfiguration slaveItemConfiguration)
        {
            lock (_slaveConfigurations)
            {
                if (_slaveConfigurations.Contains(slaveItemConfiguration))
                {
                    throw new InvalidOperationException("There is already slave itemConfiguration item!!!");
                }

                _slaveConfigurations.Add(slaveItemConfiguration);
            }
        }

        /// <summary>
        /// An empty id list returns early and leaves every flag as it was. Otherwise each slave on
        /// the channel is marked emergency-capable or not: ids {2, 5} flag slaves 2 and 5 and clear
        /// the rest, and other channels are untouched.
        /// </summary>
        public void SetEmergencyCapable(byte channel, IEnumerable<int> emergencyCapableDeviceIds)
        {
            lock (_slaveConfigurations)
            {
                // Materialized once so the repeated Contains calls below do not enumerate the
                // source again.
                emergencyCapableDeviceIds = emergencyCapableDeviceIds.ToArray();

                if (!emergencyCapableDeviceIds.Any())
                {
                    return;
                }

                foreach (var slaveConfiguration in _slaveConfigurations.Where(sc => sc.Channel == channel))
                {
                    {
                        slaveConfiguration.EmergencyConfiguration =
                            emergencyCapableDeviceIds.Contains(slaveConfiguration.Index)
                                ? EmergencyConfiguration.ConfiguredToBeEmergencyDevice
                                : EmergencyConfiguration.DeviceIsNotEmergencyType;
                    }
                }
            }
        }

        public IEnumerable<byte> GetEmergencyCapableDevices(byte channel)
        {
            lock (_slaveConfigurations)
            {
                return
                    _slaveConfigurations.Where(
                        sc =>
                            sc.Channel == channel
                            && sc.EmergencyConfiguration
                            == EmergencyConfiguration.ConfiguredToBeEmergencyDevice).Select(sc => sc.Index).ToArray();
            }
        }

        /// <summary>
        /// Returns false when no slave with that id is known on the channel.
        /// </summary>
        public bool CheckIfDeviceIsEmergencyCapable(byte channel, byte deviceId)
        {
            lock (_slaveConfigurations)
            {
                SlaveConfiguration configuration = GetConfiguration(channel, deviceId, _slaveConfigurations);

                return configuration != null
                       && configuration.EmergencyConfiguration
                       == EmergencyConfiguration.ConfiguredToBeEmergencyDevice;
            }
        }

        public IEnumerable
            <SlaveConfiguration> GetAvailableSlavesConfigurations(byte channel)
        {
            lock (_slaveConfigurations)

            {
                return _slaveConfigurations.Where(sc => sc.Channel == channel).ToArray();
            }
        }

        public IEnumerable<GroupConfiguration> GetAvailableGroupsConfigurations(byte channel)
        {
            lock (_groupConfigurations)

            {
                return _groupConfigurations.Where(sc => sc.Channel == channel).ToArray();
            }
        }

        /// <summary>
        /// When the item exists without a name and scheduling is requested, it is flagged and a
        /// read is queued on every such call, even if one was scheduled before. The current name,
        /// or null, is returned right away.
        /// </summary>
        public string GetNameOfItem(byte channel,
                                    byte itemNumber, GroupOrDevice groupOrSlave, bool scheduleIfNameNotReadYet)
        {
            ConfigurationBase configurationItem = groupOrSlave == GroupOrDevice.Group
                                                      ? (ConfigurationBase)
                                                        GetGroupConfiguration(channel, itemNumber)
                                                      : GetSlaveConfiguration(channel, itemNumber);

            if (configurationItem != null && configurationItem.Name == null && scheduleIfNameNotReadYet)
            {
                configurationItem.NameReadIsScheduled = true;
                _nameReader.ScheduleNameRead(channel, itemNumber, groupOrSlave);
            }

            return configurationItem?.Name;
        }

        public void UpdateNameOfItem(string name, byte channel, byte itemNumber, GroupOrDevice groupOrSlave)
        {
            ConfigurationBase configurationItem = groupOrSlave == GroupOrDevice.Group
                                                      ? (ConfigurationBase)
                                                        GetGroupConfiguration(channel, itemNumber)
                                                      : GetSlaveConfiguration(channel, itemNumber);
            if (configurationItem != null)
            {
                configurationItem.Name = name;
            }
        }

        /// <summary>
        /// Enabled maps to slave addressing and disabled to group addressing; an unknown slave is
        /// ignored.
        /// </summary>
        public void SetSlaveEnabled(byte channel, byte slaveNumber, bool isEnabled)
        {
            lock (_slaveConfigurations)
            {
                SlaveConfiguration configuration = GetConfiguration(channel, slaveNumber, _slaveConfigurations);
                if (configuration != null)
                {
                    configuration.SlaveModeConfiguration =
                        isEnabled ? SlaveMode.SlaveAddressing : SlaveMode.GroupAddressing;
                }
            }
        }

        /// <summary>
        /// Returns the first match or null. If the set holds duplicates for a channel and index,
        /// which one is found depends on the set's order.
        /// </summary>
        private T GetConfiguration<T>(byte channel, byte itemNumber, HashSet<T> source)
            where T : ConfigurationBase
        {
            return source.FirstOrDefault(t => t.Channel == channel && t.Index == itemNumber);
        }

        #endregion

        public void Dispose()
        {
            _groupConfigurations.Clear();
            _slaveConfigurations.Clear();
            _groupOnChannelToSlavesMapping.Clear();
        }

        /// <summary>
        /// A name that arrives for an item not yet configured is dropped by UpdateNameOfItem.
        /// </summary>
        public void SetGroupName(byte channel, int group, string name)
        {
            UpdateNameOfItem(name, channel, (byte)group, GroupOrDevice.Group);
        }

        public void SetSlaveName(byte channel, int slave, string name)
        {
            UpdateNameOfItem(name, channel, (byte)slave, GroupOrDevice.Device);
        }
    }
}
