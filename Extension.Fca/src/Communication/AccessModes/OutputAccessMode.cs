namespace lanleLor.Fca.Communication.AccessModes
{
    using lanleLor.Base;

    /// <summary>
    /// Output access mode
    /// </summary>
    public class OutputAccessMode : PropertiesAccessModeBase
    {
        /// <summary>
        /// The output access mode property name.
        /// </summary>
        public const string OutputAccessModePropertyName = "OutputAccessMode";

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputAccessMode"/> class.
        /// </summary>
        public OutputAccessMode() : base(OutputAccessModePropertyName)
        {
        }
    }

}
