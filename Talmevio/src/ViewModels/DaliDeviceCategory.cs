namespace lanleLor.Talmevio.ViewModels
{
    /// <summary>
    /// TALMEVIO and DALI group
    /// </summary>
    public enum DaliDeviceCategory
    {
        /// <summary>
        /// TALMEVIO category
        /// </summary>
        TALMEVIO,

        /// <summary>
        /// DALI category
        /// </summary>
        DALI,
    }
}
