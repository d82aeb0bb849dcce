/*
 * Describes the two-channel model, which keeps the base defaults, including no additional power
 * supply.
 */
namespace lanleLor.Aax.Model
{
    /// <summary>
    /// Represents descriptor of AA/A devices.
    /// </summary>
    public class AaaDeviceDescriptor : AaxDeviceDescriptorBase
    {
        /// <inheritdoc />
        public override int NumberOfOutputChannels
        {
            get { return 2; }
        }
    }
}
