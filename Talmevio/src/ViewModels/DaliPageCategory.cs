namespace lanleLor.Talmevio.ViewModels
{
    /// <summary>
    /// DALI page categories
    /// </summary>
    internal enum DaliPageCategory
    {
        /// <summary>
        /// placeholder
        /// </summary>
        None,

        /// <summary>
        /// No transition matches: the page stays as it is (the default, as None).
        /// </summary>
        NoChange = None,

        /// <summary>
        /// Complete search page
        /// </summary>
        Complete,

        /// <summary>
        /// General page
        /// </summary>
        General,

        /// <summary>
        /// Output page
        /// </summary>
        Output,

        /// <summary>
        /// DALI group all page
        /// </summary>
        All,

        /// <summary>
        /// Light controller group
        /// </summary>
        LightControllerGroup,

        /// <summary>
        /// Emergency control
        /// </summary>
        Emergency,

        /// <summary>
        /// TALMEVIO tab
        /// </summary>
        TALMEVIO,
    }
}
