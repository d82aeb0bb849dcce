namespace lanleLor.Talmevio.Communication.Filter
{
    using Extension.DALI.Model;

    /// <summary>
    /// Interface for KNX filter
    /// </summary>
    public interface INewDaliGenerationCommunicationFilter
    {
        /// <summary>
        /// Gets the selected channel.
        /// </summary>
        byte SelectedChannel { get; }

        /// <summary>
        /// Initializes the specified light device description.
        /// </summary>
        /// <param name="lightDeviceDescription">The light device description.</param>
        void Initialize(LightDeviceDescription lightDeviceDescription);

        /// <summary>
        /// Enables the general properties.
        /// </summary>
        void EnableGeneralProperties();

        /// <summary>
        /// Enables the dali page properties.
        /// </summary>
        /// <param name="channel">The channel.</param>
        void EnableDaliPageProperties(byte channel);

        /// <summary>
        /// Enables the overview related properties.
        /// </summary>
        /// <param name="channel">The channel.</param>
        void EnableOverviewRelatedProperties(byte channel);

        /// <summary>
        /// Enables the detailed view related properties for group.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="groupId">The group identifier.</param>
        void EnableDetailedViewRelatedPropertiesForGroup(byte channel, byte groupId);

        /// <summary>
        /// Enables the detailed view related properties for slave.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="slaveNumber">The slave number.</param>
        void EnableDetailedViewRelatedPropertiesForSlave(byte channel, byte slaveNumber);

        /// <summary>
        /// Enables the emergency page properties.
        /// </summary>
        /// <param name="channel">The channel.</param>
        void EnableEmergencyPageProperties(byte channel);

        /// <summary>
        /// Schedules the name read.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="number">The number.</param>
        /// <param name="groupOrDevice">The group or device.</param>
        void ScheduleNameRead(byte channel, byte number, GroupOrDevice groupOrDevice);

        /// <summary>
        /// Schedules the brightness read.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="number">The number.</param>
        /// <param name="groupOrDevice">The group or device.</param>
        void ScheduleBrightnessRead(byte channel, byte number, GroupOrDevice groupOrDevice);
    }
}
