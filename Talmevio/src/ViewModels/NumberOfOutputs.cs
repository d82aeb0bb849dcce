namespace lanleLor.Talmevio.ViewModels
{
    /// <summary>
    /// Used number of DALI outputs
    /// </summary>
    public enum NumberOfOutputs
    {
        /// <summary>
        /// one output
        /// </summary>
        One,

        /// <summary>
        /// two outputs
        /// </summary>
        Two,
    }
}
