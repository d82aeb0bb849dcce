/*
 * Per-channel store of the state of enabled ballasts and groups: names, brightness levels, group
 * membership and emergency capability. It also receives name, level and emergency updates through
 * the interfaces it extends. The report generators read it through GetEnabledSlaves,
 * CheckIfDeviceIsInGroup, TyrGetName, CheckIfDeviceHasEmergencyCapabilities and GetEnabledGroups.
 * They show Group.Number and ballast indexes plus one, and the reports assume each ballast maps to
 * at most one group.
 */
using Extension.DALI.Model;
using System;
using System.Collections.Generic;

namespace Extension.DALI.Interfaces
{
    public interface IDaliItemsDataManager : IItemNamesRecevier, ILevelsReceiver, IEmergencyReceiver, IDisposable
    {
        event EventHandler<GroupAction> GroupsChanged;

        /// <summary>
        /// The report generators ignore the returned bool and use whatever comes back in name.
        /// </summary>
        bool TyrGetName(byte channel, byte index, GroupOrDevice type, out string name);
        byte? GetBrightness(byte channel, byte itemNumber, GroupOrDevice groupOrDevice);

        byte CalculateOffset(byte itemNumber, byte numberOfItemsInOnePackage);

        IEnumerable<byte> GetEnabledSlaves(byte channel);
        IEnumerable<byte> GetEnabledDevicesGrouppedInOffsets(byte channel, byte numberOfItemsInOnePackage);
        IEnumerable<byte> GetEnabledSlavesWithNotReadName(byte channel);
        void UpdateEnabledSlaves(byte channel, IEnumerable<bool> enabledSlavesMatrix);
        void UpdateEnabledSlaves(byte channel, IEnumerable<byte> slavesIndexes);

        IEnumerable<Group> GetEnabledGroups(byte channel);
        bool CheckIfDeviceIsInGroup(byte channel, byte deviceIndex, out Group groupIndex);
        IEnumerable<byte> GetDevicesInGroup(byte channel, byte groupIndex);

        bool CheckIfDeviceHasEmergencyCapabilities(byte channel, byte deviceIndex);

        IEnumerable<byte> GetEnabledGroupsGrouppedInOffsets(byte channel, byte numberOfItemsInOnePackage);
        IEnumerable<byte> GetEnabledGroupsWithNotReadName(byte channel);
        void UpdateSlavesInGroup(byte channel, byte group, IEnumerable<byte> slaves);

        IEnumerable<byte> GroupIndexesIntoReadPackages(IEnumerable<byte> indexes);
    }
}
