namespace lanleLor.Talmevio.ViewModels.All
{
    using System.Collections.Generic;
    using System.Windows.Data;
    using Extension.DALI.Interfaces;
    using Extension.DALI.Model;

    /// <summary>
    /// The interface for AllViewModel. 
    /// </summary>
    public interface IAllViewModel : ILevelsReceiver, IItemNamesRecevier, IStatusReceiver, IEmergencyReceiver
    {
        /// <summary>
        /// Set status information on devices, for example om emergency state
        /// </summary>
        /// <param name="channel">DALI channel</param>
        /// <param name="response">collection of responses</param>
        /// <param name="offset">Device offset to start</param>
        void SetStatus(byte channel, List<KNXGroupResponse> response, int offset);

        /// <summary>
        /// Sets the visibility.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="usedDeviceIds">The used device ids.</param>
        void SetVisibility(int id, IEnumerable<int> usedDeviceIds);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is configuration mode.
        /// </summary>
        bool IsConfigurationMode { get; set; }

        /// <summary>
        /// Gets the items.
        /// </summary>
        List<AllRowViewModel> Items { get; }

        /// <summary>
        /// Gets the items for display
        /// </summary>
        CollectionViewSource FilteredItems { get; }

        /// <summary>
        /// Sets the device statuses.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="usedDevices">The used devices.</param>
        /// <param name="lampFailures">The lamp failures.</param>
        /// <param name="slaveFailures">The slave failures.</param>
        void SetDeviceStatuses(byte channel, IList<bool> usedDevices, IList<bool> lampFailures, IList<bool> slaveFailures);

        /// <summary>
        /// Sets the emergency capable devices.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="usedDevices">The used devices.</param>
        void SetEmergencyCapableDevices(byte channel, List<int> usedDevices);

        /// <summary>
        /// Sets the slaves in groups.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="groupId">The group id.</param>
        /// <param name="slavesInGroup">The slaves in group.</param>
        void SetSlavesInGroups(byte channel, int groupId, IEnumerable<int> slavesInGroup);
    }
}
