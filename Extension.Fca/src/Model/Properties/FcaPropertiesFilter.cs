/*
 * Decides which FCA device properties the communication filter service keeps refreshing by handing
 * it predicates over property names. Each Enable method asks the names generator for the name
 * prefixes of one channel's data. It then builds a predicate that matches properties whose names
 * start with those prefixes and passes it to FilterRefreshableProperties. The two disabling
 * methods pass a predicate that matches nothing. The generator and the filter service, both
 * supplied at construction, are the only state the methods share.
 */
namespace lanleLor.Fca.Model.Properties
{
    using System;

    using lanleLor.Base;
    using lanleLor.Communication.Interfaces;

    /// <summary>
    /// FCA properties filter.
    /// </summary>
    /// <seealso cref="lanleLor.AnalogDevice.Interfaces.IAnalogDevicePropertiesFilter" />
    public class FcaPropertiesFilter : IFcaPropertiesFilter
    {
        /// <summary>
        /// Receives every predicate built in this class through FilterRefreshableProperties.
        /// </summary>
        private readonly ICommunicationFilterService _communicationFilterService;
        /// <summary>
        /// Supplies the per-channel names the predicates compare against; only the fan status
        /// switch name is built locally.
        /// </summary>
        private readonly IFcaPropertiesNamesGenerator _fcaPropertiesNamesGenerator;

        /// <summary>
        /// Initializes a new instance of the <see cref="FcaPropertiesFilter" /> class.
        /// </summary>
        /// <param name="communicationFilterService">The property filter.</param>
        /// <param name="propertiesNamesGenerator">The fca properties names generator.</param>
        public FcaPropertiesFilter(ICommunicationFilterService communicationFilterService, IFcaPropertiesNamesGenerator propertiesNamesGenerator)
        {
            this._communicationFilterService = communicationFilterService;
            this._fcaPropertiesNamesGenerator = propertiesNamesGenerator;
        }

        /// <summary>
        /// Activates the general device parameters properties.
        /// </summary>
        public void ActivateGeneralProperties()
        {
            // General properties are the valve data and channel priority properties of valve
            // channel index 0, selected through the same path as any other valve channel.
            this.EnableValveChannelProperties(0);
        }

        /// <summary>
        /// Activates the read channel related properties.
        /// </summary>
        /// <param name="channelIndexes">The channel indexes.</param>
        public void ActivateReadChannelRelatedProperties(System.Collections.Generic.IEnumerable<byte> channelIndexes)
        {
        }

        /// <summary>
        /// Activates the calculator properties.
        /// </summary>
        public void ActivateCalculatorProperties()
        {
        }

        /// <summary>
        /// Activates the logic properties.
        /// </summary>
        public void ActivateLogicProperties()
        {
        }

        /// <summary>
        /// Deactivates all properties from the FCA device.
        /// </summary>
        public void DeactivateAllProperties()
        {
            // A predicate that is false for every property selects none of them;
            // DisableAllProperties passes the same predicate.
            _communicationFilterService.FilterRefreshableProperties((p) => false);
        }

        /// <summary>
        /// Activates the valve channel properties.
        /// </summary>
        /// <param name="valveChannelIndex">Index of the valve channel.</param>
        public void EnableValveChannelProperties(byte valveChannelIndex)
        {
            var valveDataPropertyName = _fcaPropertiesNamesGenerator.CreateReadValveChannelDataPropertyName(valveChannelIndex);
            var channelPriorityPropertyName = _fcaPropertiesNamesGenerator.CreateReadChannelPrioritiesPropertyName(valveChannelIndex);

            // Prefix matching takes in every property whose name begins with either generated
            // name, so all properties grouped under that channel's names are selected together.
            this._communicationFilterService.FilterRefreshableProperties(d => d.Name.StartsWith(valveDataPropertyName) || d.Name.StartsWith(channelPriorityPropertyName));
        }

        /// <summary>
        /// Activates the fan data properties.
        /// </summary>
        /// <param name="fanChannelIndex">Index of the fan channel.</param>
        public void EnableFanDataProperties(byte fanChannelIndex)
        {
            var fanDataPropertyName = _fcaPropertiesNamesGenerator.CreateFanDataPropertyName(fanChannelIndex);
            // Built here rather than by the generator, and compared by exact equality below; for
            // fanChannelIndex 2 it is "FanStatusSwitchOrOnOff_2".
            var fanStatusSwitchPropertyName = String.Format("{0}_{1}", "FanStatusSwitchOrOnOff", fanChannelIndex);

            // Fan data properties match by prefix, the status switch property only by its full
            // name.
            this._communicationFilterService.FilterRefreshableProperties(d => d.Name.StartsWith(fanDataPropertyName) || d.Name == fanStatusSwitchPropertyName);
        }

        /// <summary>
        /// Activates the output data properties.
        /// </summary>
        /// <param name="outputChannelIndex">Index of the output channel.</param>
        public void EnableOutputDataProperties(byte outputChannelIndex)
        {
            var outputDataPropertyName = _fcaPropertiesNamesGenerator.CreateOutputDataPropertyName(outputChannelIndex);

            // Only properties whose names begin with this channel's output data name stay
            // selected.
            _communicationFilterService.FilterRefreshableProperties(d => d.Name.StartsWith(outputDataPropertyName));
        }

        /// <summary>
        /// Activates the analog input channel properties.
        /// </summary>
        /// <param name="inputChannelIndex">The input channel index.</param>
        public void EnableAnalogInputProperties(byte inputChannelIndex)
        {
            var channelDataPropertyName = _fcaPropertiesNamesGenerator.CreateReadChanneldDataPropertyName(inputChannelIndex);
            var threshold0DataPropertyName = _fcaPropertiesNamesGenerator.CreateReadThresholdDataPropertyName(inputChannelIndex, 0);
            var threshold1DataPropertyName = _fcaPropertiesNamesGenerator.CreateReadThresholdDataPropertyName(inputChannelIndex, 1);

            // Selects the channel data plus both threshold groups, numbered 0 and 1, of the given
            // analog input.
            this._communicationFilterService.FilterRefreshableProperties(d => d.Name.StartsWith(channelDataPropertyName) || d.Name.StartsWith(threshold0DataPropertyName) || d.Name.StartsWith(threshold1DataPropertyName));
        }

        /// <summary>
        /// Activates the binary input channel properties.
        /// </summary>
        /// <param name="inputChannelIndex">The input channel index.</param>
        public void EnableBinaryInputProperties(byte inputChannelIndex)
        {
            var binaryInputDataPropertyName = _fcaPropertiesNamesGenerator.CreateReadBinaryInputDataPropertyName(inputChannelIndex);

            this._communicationFilterService.FilterRefreshableProperties(d => d.Name.StartsWith(binaryInputDataPropertyName));
        }

        /// <summary>
        /// Disables all properties used in FCA device.
        /// </summary>
        public void DisableAllProperties()
        {
            // Same always-false predicate as DeactivateAllProperties, so both calls leave no
            // property selected.
            this._communicationFilterService.FilterRefreshableProperties(d => false);
        }

    }
}
