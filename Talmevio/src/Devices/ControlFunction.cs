namespace lanleLor.Talmevio.Devices
{
    /// <summary>
    /// Possible control function
    /// </summary>
    public enum ControlFunction
    {
        /// <summary>
        /// Device is plain dimmer
        /// </summary>
        JustDimmer,

        /// <summary>
        /// Device support Cntrl function
        /// </summary>
        CntrlFunction,

        /// <summary>
        /// Device supports slave function
        /// </summary>
        SlaveFunction,

        /// <summary>
        /// Device supports stair light
        /// </summary>
        StairFunction,
    }
}
