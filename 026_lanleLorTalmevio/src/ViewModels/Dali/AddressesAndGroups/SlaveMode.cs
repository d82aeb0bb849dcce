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
    }
}
