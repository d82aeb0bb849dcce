namespace lanleLor.Fca.Communication.AccessModes
{
    using lanleLor.Base;

    /// <summary>
    /// Fan access mode.
    /// </summary>
    public class FanAccessMode : PropertiesAccessModeBase
    {
        /// <summary>
        /// The fan access mode property name.
        /// </summary>
        public const string FanAccessModePropertyName = "FanAccessMode";

        /// <summary>
        /// Initializes a new instance of the <see cref="FanAccessMode"/> class.
        /// </summary>
        public FanAccessMode() : base(FanAccessModePropertyName)
        {
        }
    }
}
