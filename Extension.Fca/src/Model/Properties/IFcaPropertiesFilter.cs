namespace lanleLor.Fca.Model.Properties
{
    using lanleLor.AnalogDevice.Interfaces;

    /// <summary>
    /// Interface for FCA properties filter.
    /// </summary>
    public interface IFcaPropertiesFilter : IAnalogDevicePropertiesFilter
    {
        /// <summary>
        /// Enables the valve channel.
        /// </summary>
        /// <param name="valveChannelIndex">FCA valve channel index.</param>
        void EnableValveChannelProperties(byte valveChannelIndex);

        /// <summary>
        /// Enables the fan data properties.
        /// </summary>
        /// <param name="fanChannelIndex">Index of the fan channel.</param>
        void EnableFanDataProperties(byte fanChannelIndex);

        /// <summary>
        /// Enables the output data properties.
        /// </summary>
        /// <param name="outputChannelIndex">Index of the output channel.</param>
        void EnableOutputDataProperties(byte outputChannelIndex);

        /// <summary>
        /// Enables the analog input channel properties.
        /// </summary>
        /// <param name="inputChannelIndex">The input channel index.</param>
        void EnableAnalogInputProperties(byte inputChannelIndex);

        /// <summary>
        /// Enables the binary input channel properties.
        /// </summary>
        /// <param name="inputChannelIndex">The input channel index.</param>
        void EnableBinaryInputProperties(byte inputChannelIndex);

        /// <summary>
        /// Disables all properties of the FCA device.
        /// </summary>
        void DisableAllProperties();

    }
}
