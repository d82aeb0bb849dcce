namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
    /// <summary>
    /// Possible lamp statuses
    /// </summary>
    public enum LampStatus
    {
        /// <summary>
        /// Unknown
        /// </summary>
        None,

        /// <summary>
        /// Switched on
        /// </summary>
        On,

        /// <summary>
        /// Switched off
        /// </summary>
        Off,

        /// <summary>
        /// Lamp failure
        /// </summary>
        LampFailure,

        /// <summary>
        /// Slave failure
        /// </summary>
        SlaveFailure,
    }
}
