namespace lanleLor.Fca.Model.Properties
{
    using System.Collections.Generic;

    using lanleLor.AnalogDevice;

    /// <summary>
    /// FCA properties names generator.
    /// </summary>
    public interface IFcaPropertiesNamesGenerator : IAnalogDevicePropertiesNamesGenerator
    {
        /// <summary>
        /// Gets the valve channels indexes.
        /// </summary>
        /// <value>
        /// The valve channels indexes.
        /// </value>
        IEnumerable<byte> ValveDeviceChannels { get; }

        /// <summary>
        /// Gets the fan channels indexes.
        /// </summary>
        /// <value>
        /// The fan channels indexes.
        /// </value>
        IEnumerable<byte> FanChannels { get; }

        /// <summary>
        /// Gets the fan or output channel channel indexes.
        /// </summary>
        /// <value>
        /// The fan or output channel indexes.
        /// </value>
        IEnumerable<byte> FanOrOutputChannels { get; }

        /// <summary>
        /// Gets the output channels indexes.
        /// </summary>
        /// <value>
        /// The output channels indexes.
        /// </value>
        IEnumerable<byte> OutputChannels { get; }

        /// <summary>
        /// Gets the binary input channels indexes.
        /// </summary>
        /// <value>
        /// The binary input channels indexes.
        /// </value>
        IEnumerable<byte> BinaryInputChannels { get; }

        /// <summary>
        /// Creates the name of the read valve channel configuration property.
        /// </summary>
        /// <param name="channelNumber">Valve channel number in 1 based index.</param>
        /// <returns>The valve property name.</returns>
        string CreateReadValveChannelConfigurationPropertyName(byte channelNumber);

        /// <summary>
        /// Creates the name of the fan channel configuration property.
        /// </summary>
        /// <param name="channelNumber">Fan channel number in 1 based index.</param>
        /// <returns>The fan property name.</returns>
        string CreateFanConfigurationPropertyName(byte channelNumber);

        /// <summary>
        /// Creates the name of the fan or output channel configuration property.
        /// </summary>
        /// <param name="channelNumber">Fan or output channel number in 1 based index.</param>
        /// <returns>The fan or output property name.</returns>
        string CreateFanOrOutputConfigurationPropertyName(byte channelNumber);

        /// <summary>
        /// Creates the name of the binary input channel configuration property.
        /// </summary>
        /// <param name="channelNumber">Input channel number in 1 based index.</param>
        /// <returns>The binary input property name.</returns>
        string CreateBinaryInputConfigurationPropertyName(byte channelNumber);

        /// <summary>
        /// Creates fan data property name.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <returns>The fan data property name.</returns>
        string CreateFanDataPropertyName(byte channelNumber);

        /// <summary>
        /// Creates the property name for output channel data.
        /// </summary>
        /// <param name="channelNumber">Input channel number in 1 based index.</param>
        /// <returns>The output data property name.</returns>
        string CreateOutputDataPropertyName(byte channelNumber);

        /// <summary>
        ///  Creates the property name depending on channel number.
        /// </summary>
        /// <param name="channelNumber">Valve channel number</param>
        /// <returns>The property name.</returns>
        string CreateReadValveChannelDataPropertyName(byte channelNumber);

        /// <summary>
        /// Creates the property name for reading the binary input data.
        /// </summary>
        /// <param name="channelNumber">Input channel number in 1 based index.</param>
        /// <returns>The state QB property name.</returns>
        string CreateReadBinaryInputDataPropertyName(byte channelNumber);
    }
}
