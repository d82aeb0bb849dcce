/*
 * Composes the device tab from three parts (ballast overview, selection level and device
 * properties), all built from one light-device description. It receives gateway status callbacks
 * and turns used-address and slave-compare responses into per-channel counts for the ballast
 * overview. Channel conflicts are also forwarded there. Unload must be called so the parts can
 * release what they hold, such as the selection level's event subscription.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Talmevio.ViewModels.Dali.DeviceTab
{
    public class DaliDeviceViewModel: ViewModelBase, IDaliDeviceViewModel, IStatusReceiver
    {
        public DaliDeviceViewModel(
            IMessageBoxService messageBox,
            IEventAggregator eventAggregator,
            DaliCommandsManager daliCommandsManager,            
            LightDeviceDescription lightDeviceParams)
        {
            BallastOverview = new DaliBallastOverviewViewModel(lightDeviceParams.DaliParams);
            // The selection-level view model subscribes to the read/write event in its
            // constructor, which is why Unload below must reach it.
            SelectionLevel = new DaliSelectionLevelViewModel(messageBox, eventAggregator, daliCommandsManager, lightDeviceParams);
            // The device-properties view model receives the property-219 flag from DaliParams and
            // the whole description for its generation check.
            DeviceProperties = new DaliDevicePropertiesViewModel(lightDeviceParams.DaliParams.IsProperty219Supported, lightDeviceParams);
        }

        #region Properties

        public DaliBallastOverviewViewModel BallastOverview { get; }

        public DaliSelectionLevelViewModel SelectionLevel { get; }

        public DaliDevicePropertiesViewModel DeviceProperties { get; }

        #endregion

        public void SetConflicts(byte channel, bool hasConflict) => BallastOverview.SetConflicts(channel, hasConflict);

        public void SetDaliFault(bool faultExists)
        {
        }

        /// <summary>
        /// Forwards Unload to each part so that each one runs its own cleanup.
        /// </summary>
        public override void Unload()
        {
            BallastOverview.Unload();
            SelectionLevel.Unload();
            DeviceProperties.Unload();
        }

        #region IStatusReceiver implementation

        public void OnUsedAddresses(Response usedAddresses, Response lampFailures, Response slaveFailures)
        {
            // The address count is the number of true flags in UsedDevices; for the flags true,
            // false, true, the channel shows 2.
            BallastOverview.SetUsedAddressesCount(usedAddresses.Channel, usedAddresses.UsedDevices.Count(i => i));
        }

        public void OnGroupStatus(byte channel, IEnumerable<KNXGroupResponse> groupResponse, byte offset)
        {
        }

        public void OnStatuses(IEnumerable<Status> satuses)
        {
        }

        public void OnSlaveTimers(byte channel, byte slaveIndex, int operatingHours, int burnInTime)
        {
        }

        public void OnLampFailures(byte channel, IEnumerable<int> indexesOfLampsWithFailures)
        {
        }

        public void OnSlaveFailures(byte channel, IEnumerable<int> indexesOfSlavesWithFailures)
        {
        }

        public void OnFramingErrors(byte channel, IEnumerable<int> slavesFramingIndicatorsMap)
        {
        }

        public void OnSlaveCompare(byte channel, IEnumerable<int> monitoredDevices)
        {
            // Here the monitored count is simply the number of indices received.
            BallastOverview.SetUsedMonitoredCount(channel, monitoredDevices.Count());
        }

        public void OnSlavesInGroup(Response slavesInGroup, int groupId)
        {
        }

        public void OnSlavesOnOff(Response slavesOnOffResponse)
        {
        }

        public void OnSlaveCompare(Response slaveCompareResponse)
        {
            // Counts UsedDeviceIds when that list is present and counts the true flags in
            // UsedDevices only when it is null; with no id list and the flags true, true, false,
            // the count is 2.
            BallastOverview.SetUsedMonitoredCount(slaveCompareResponse.Channel,
                slaveCompareResponse.UsedDeviceIds?.Count ?? slaveCompareResponse.UsedDevices.Count(b => b));
        }

        public void OnSlaveConflict(Response slaveConflictsResponse, bool hasSlaveConflict)
        {
        }

        public void OnChannelStatus(ChannelStatus channelStatus)
        {
        }

        public void OnSlaveEnabled(byte channel, byte slaveIndex, bool isEnabled)
        {
        }

        #endregion
    }
}
