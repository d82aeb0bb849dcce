namespace lanleLor.Talmevio.ViewModels.All
{
    /// <summary>
    /// Possible states 
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknwon,

        /// <summary>
        /// NotActive
        /// </summary>
        NotActive,

        /// <summary>
        /// active
        /// </summary>
        Active,
    }
}
