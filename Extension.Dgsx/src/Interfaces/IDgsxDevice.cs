/*
 * A DGS/x gateway as its tabs see it: the DALI device plus the gateway's own reads (timers, names on
 * demand, immediate refreshes of one ballast or group) and commands (burn-in, colour).
 */
using System;
using System.Collections.Generic;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;

namespace Extension.Dgsx.Interfaces
{
    public interface IDgsxDevice : IDaliDevice
    {
        byte NumberOfDaliOutputs { get; }

        event EventHandler<TimersEventArgs> TimersRead;

        string GetName(byte output, byte index, GroupOrDevice groupOrDevice, bool waitForOperationToEnd = false, bool scheduleNameReadIfNotReadYet = false);

        void ScheduleCyclicRefreshDetailedDeviceData(byte outputIndex, byte deviceIndex);

        void ScheduleCyclicRefreshDetailedGroupData(byte outputIndex, byte groupIndex);

        void ImmediatelyRefreshDeviceProperties(byte channel, byte dev);

        void ImmediatelyRefreshGroupProperties(byte channel, byte group);

        void ToggleBurnIn(byte channel, byte index, GroupOrDevice groupOrDevice, bool onOrOff);

        void SetColorValue(byte channel, byte index, GroupOrDevice groupOrDevice, ColorType colorType, byte[] colors);

        void UpdateGroupMembership(byte output, byte groupNumber, IEnumerable<byte> rawData);

        void SetUsedAddresses(byte output, IEnumerable<byte> rawData);

        void SetSlaveFailures(byte output, IEnumerable<byte> rawData);

        void SetLampFailures(byte output, IEnumerable<byte> rawData);
    }
}
