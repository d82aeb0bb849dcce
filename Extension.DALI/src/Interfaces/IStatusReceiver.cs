/*
 * Callbacks for decoded channel status: used addresses with lamp and slave failures, group and
 * item statuses, slave timers, comparisons, conflicts, on/off state, enabled flags and framing
 * errors. Most take a channel plus indexes or values. Several take a Response whose decoding is
 * left to the receiver.
 */
using Extension.DALI.Model;
using System.Collections.Generic;

namespace Extension.DALI.Interfaces
{
    public interface IStatusReceiver
    {
        void OnUsedAddresses(Response usedAddresses, Response lampFailures, Response slaveFailures);
        void OnGroupStatus(byte channel, IEnumerable<KNXGroupResponse> groupResponse, byte offset);
        void OnStatuses(IEnumerable<Status> satuses);
        void OnSlaveTimers(byte channel, byte slaveIndex, int operatingHours, int burnInTime);
        void OnLampFailures(byte channel, IEnumerable<int> indexesOfLampsWithFailures);
        void OnSlaveFailures(byte channel, IEnumerable<int> indexesOfSlavesWithFailures);
        void OnSlaveCompare(byte channel, IEnumerable<int> monitoredDevices);
        void OnSlavesInGroup(Response slavesInGroup, int groupId);
        void OnSlavesOnOff(Response slavesOnOffResponse);
        /// <summary>
        /// This overload takes the raw Response, while the one above takes the monitored device
        /// indexes.
        /// </summary>
        void OnSlaveCompare(Response slaveCompareResponse);
        void OnSlaveConflict(Response slaveConflictsResponse, bool hasSlaveConflict);
        void OnChannelStatus(ChannelStatus channelStatus);
        void OnSlaveEnabled(byte channel, byte slaveIndex, bool isEnabled);
        void OnFramingErrors(byte channel, IEnumerable<int> slavesFramingIndicatorsMap);
    }
}
