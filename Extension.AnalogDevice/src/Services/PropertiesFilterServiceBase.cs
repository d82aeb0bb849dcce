/*
 * Decides which device properties the communication filter service keeps refreshable for each view
 * of an analog device, by passing it a predicate over property names. For channel views, the
 * injected names generator builds three name sets for the chosen channels, and a property matches
 * if its name is in any of them. Calculator and logic views match on a fixed text in the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Base;
using lanleLor.Communication.Interfaces;

// ReSharper disable once CheckNamespace
namespace lanleLor.AnalogDevice.Services
{
    public class PropertiesFilterServiceBase<T> : IAnalogDevicePropertiesFilter
        where T : IAnalogDevicePropertiesNamesGenerator
    {
        protected readonly IAnalogDevicePropertiesNamesGenerator PropertiesNamesGenerator;
        protected readonly ICommunicationFilterService CommunicationFilterService;
        /// <summary>
        /// Builds threshold configuration names. It is created once in the constructor, while the
        /// threshold data and channel data builders are made on each call.
        /// </summary>
        private readonly Func<byte, byte, string> _thresholdConfigurationPropertyCreator;

        public PropertiesFilterServiceBase(ICommunicationFilterService communicationFilterService,
            T propertiesNamesGenerator)
        {
            CommunicationFilterService = communicationFilterService;
            PropertiesNamesGenerator = propertiesNamesGenerator;
            _thresholdConfigurationPropertyCreator =
                (channel, threshold) => PropertiesNamesGenerator.CreateReadThresholdConfigurationPropertyName(channel,
                    threshold);
        }

        /// <summary>
        /// In this base class it admits no property, exactly like DeactivateAllProperties; because
        /// it is virtual, a derived filter can choose a general set instead.
        /// </summary>
        public virtual void ActivateGeneralProperties()
        {
            CommunicationFilterService.FilterRefreshableProperties(d => false);
        }

        public void ActivateReadChannelRelatedProperties(IEnumerable<byte> channelIndexes)
        {
            // The array is made once because the channel list goes to the generator three times,
            // and a lazy sequence would otherwise be enumerated again each time.
            var channels = channelIndexes.ToArray();
            Func<byte, byte, string> thresholdDataPropertyCreator =
                (channel, threshold) => PropertiesNamesGenerator.CreateReadThresholdDataPropertyName(channel, threshold);

            Func<byte, string> channelDataPropertyCreator =
                channel => PropertiesNamesGenerator.CreateReadChanneldDataPropertyName(channel);

            var thresholdConfigurationProperties =
                PropertiesNamesGenerator.CreatePropertiesNamesForChannels(channels,
                    _thresholdConfigurationPropertyCreator);

            var thresholdDataProperties =
                PropertiesNamesGenerator.CreatePropertiesNamesForChannels(channels, thresholdDataPropertyCreator);

            var channelDataProperties =
                PropertiesNamesGenerator.CreatePropertiesNamesForChannels(channels, channelDataPropertyCreator);

            // A property matches only if one of the three builders produced its name for one of
            // the given channels. For channels 1 and 3, only their threshold configuration,
            // threshold data and channel data names match.
            CommunicationFilterService.FilterRefreshableProperties(
                d =>
                    thresholdConfigurationProperties.Contains(d.Name) ||
                    thresholdDataProperties.Contains(d.Name) ||
                    channelDataProperties.Contains(d.Name));
        }

        public void ActivateCalculatorProperties()
        {
            // This is a substring match, so every property whose name contains this text matches,
            // whatever else the name carries.
            CommunicationFilterService.FilterRefreshableProperties(d => d.Name.Contains("SetReadIdAndReadCalculationData"));
        }

        public void ActivateLogicProperties()
        {
            CommunicationFilterService.FilterRefreshableProperties(d => d.Name.Contains("SetReadIdAndReadLogicData"));
        }

        public void DeactivateAllProperties()
        {
            CommunicationFilterService.FilterRefreshableProperties(d => false);
        }
    }
}
