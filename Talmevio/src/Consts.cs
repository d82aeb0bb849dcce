namespace lanleLor.Talmevio
{
    /// <summary>
    /// Universal constants
    /// </summary>
    public static class Consts
    {
        #region internal constants for TALMEVIO part

        /// <summary>
        /// Position off
        /// </summary>
        internal const int PositionOff = 0;

        /// <summary>
        /// Position on
        /// </summary>
        internal const int PositionOn = 1;
        #endregion

        #region for asynchronous communication

#pragma warning disable SA1201 // Elements must appear in the correct order
#pragma warning disable SA1310 // Field names must not contain underscore
        /// <summary>
        /// Boolean constant for <see cref="true"/>
        /// </summary>
        public const bool True = true;

        /// <summary>
        /// Boolean constant for <see cref="false"/>
        /// </summary>
        public const bool False = false;
#pragma warning restore SA1310 // Field names must not contain underscore
#pragma warning restore SA1201 // Elements must appear in the correct order
        #endregion
    }
}
