/*
 * Defines the store for per-channel group and slave configurations, group membership,
 * emergency-capable device sets and item names, keyed by channel and item number. It is disposable
 * and also receives names through IItemNamesRecevier. Initialize takes an INameReader, whose only
 * operation schedules a name read for a channel, item and group-or-device.
 */
using Extension.DALI.Model.Configuration;
using Extension.DALI.Services;
using System;
using System.Collections.Generic;
using GroupOrDevice = Extension.DALI.Model.GroupOrDevice;

namespace Extension.DALI.Interfaces
{
    public interface IConfigurationProvider : IDisposable, IItemNamesRecevier
    {
        void Initialize(INameReader nameReader);
        void AddKnxGroupConfiguration(GroupConfiguration groupItemConfiguration);
        GroupConfiguration GetGroupConfiguration(byte channel, byte groupNumber);
        void SetSlavesInGroup(byte channel, byte groupNumber, IEnumerable<int> slaves);
        IEnumerable<int> GetSlavesInGroup(byte channel, byte groupNumber);
        SlaveConfiguration GetSlaveConfiguration(byte channel, byte slaveIndex);
        void AddSlaveConfiguration(SlaveConfiguration slaveItemConfiguration);
        void SetEmergencyCapable(byte channel, IEnumerable<int> emergencyCapableDeviceIds);
        IEnumerable<byte> GetEmergencyCapableDevices(byte channel);
        bool CheckIfDeviceIsEmergencyCapable(byte channel, byte deviceId);
        IEnumerable<SlaveConfiguration> GetAvailableSlavesConfigurations(byte channel);
        IEnumerable<GroupConfiguration> GetAvailableGroupsConfigurations(byte channel);
        /// <summary>
        /// The flag asks for a read to be scheduled when the name is not known yet.
        /// </summary>
        string GetNameOfItem(byte channel, byte itemNumber, GroupOrDevice groupOrDevice, bool scheduleIfNameNotReadYet);
        void UpdateNameOfItem(string name, byte channel, byte itemNumber, GroupOrDevice groupOrDevice);
        void SetSlaveEnabled(byte channel, byte slaveNumber, bool isEnabled);
    }
}
