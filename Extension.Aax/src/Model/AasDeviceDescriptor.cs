/*
 * Describes the four-channel model, whose descriptor reports an additional power supply, which
 * makes AaxModel update its power-supply status from device data.
 */
namespace lanleLor.Aax.Model
{
    /// <summary>
    /// Represents descriptor of AA/S devices.
    /// </summary>
    public class AasDeviceDescriptor : AaxDeviceDescriptorBase
    {
        /// <summary>
        /// Initializes a new instance of the AasDeviceDescriptor class.
        /// </summary>
        public AasDeviceDescriptor()
        {
            HasAdditionalPowerySupply = true;
        }

        /// <inheritdoc />
        public override int NumberOfOutputChannels
        {
            get { return 4; }
        }
    }
}
