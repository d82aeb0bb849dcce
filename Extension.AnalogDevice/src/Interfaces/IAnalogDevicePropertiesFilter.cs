using System.Collections.Generic;

namespace lanleLor.AnalogDevice.Interfaces
{
    /// <summary>
    /// Provides functionalities for changing activation factor of AnalogDeviceModel properties.
    /// </summary>
    public interface IAnalogDevicePropertiesFilter
    {
        /// <summary>
        /// Activates properties related to all channel configurations and simple state of each channel.
        /// </summary>
        void ActivateGeneralProperties();

        /// <summary>
        /// Activates properties that require reading of the information related to measurment channels.
        /// </summary>
        /// <param name="channelIndexes">Array of channel indexes connected to the device.</param>
        void ActivateReadChannelRelatedProperties(IEnumerable<byte> channelIndexes);

        /// <summary>
        /// Activates properties that require reading of the information related to calculated channels.
        /// </summary>
        void ActivateCalculatorProperties();

        /// <summary>
        /// Activates properties that require reading of the information about AND & OR logic units.
        /// </summary>
        void ActivateLogicProperties();

        /// <summary>
        /// Deactivates every property tool supports.
        /// </summary>
        void DeactivateAllProperties();
    }
}
