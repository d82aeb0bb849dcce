namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
    /// <summary>
    /// Slave addressing modes
    /// </summary>
    public enum SlaveMode
    {
        /// <summary>
        /// Irrelevant
        /// </summary>
        Irrelevant,

        /// <summary>
        /// Slave addressing
        /// </summary>
        SlaveAddressing,

        /// <summary>
        /// Group addressing
        /// </summary>
        GroupAddressing,

        /// <summary>
        /// Slave channel (the ballast is assigned to a group as a slave)
        /// </summary>
        SlaveChannel,
    }
}
