/*
 * Builds the zero-based instance numbers for one descriptor type and turns them into the property
 * names used to read configuration. The constructor creates a fresh T, not any descriptor the
 * caller holds, and takes every count from it. Input and output channel lists are stored as
 * arrays, while the threshold, logger, calculation and logic lists are deferred queries over fixed
 * ranges. The name builders combine these numbers with nameof of ObjectString members, which gives
 * names such as SetReadIdAndReadInputChannelConfiguration_2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.AnalogDevice
{
    public class AnalogDevicePropertiesNamesGenerator<T> : IAnalogDevicePropertiesNamesGenerator where T :IAnalogDeviceDescriptor, new()
    {
        /// <summary>
        /// Each sequence runs from 0 to the count minus one, and counts above 255 wrap when cast to
        /// byte.
        /// </summary>
        public IEnumerable<byte> AnalogInputChannels { get; }
        public IEnumerable<byte> AnalogOutputChannels { get; }
        public IEnumerable<byte> Thresholds { get; }
        public IEnumerable<byte> Loggers { get; }
        /// <summary>
        /// Null when the descriptor has no loggers; otherwise always the 24 numbers 0 to 23,
        /// whatever the logger count.
        /// </summary>
        public IEnumerable<byte> LoggersItems { get; }

        public IEnumerable<byte> CalculationInstances { get; }
        public IEnumerable<byte> LogicInstances { get; }

        public readonly int NumberOfThresholdPerChannel;
        public readonly int NumberOfLoggers;
        public readonly int NumberOfInputChannels;

        public AnalogDevicePropertiesNamesGenerator()
        {
            T descriptor = new T();
            NumberOfThresholdPerChannel = descriptor.NumberOfThresholdsPerChannel;
            NumberOfLoggers = descriptor.NumberOfLoggerInstances;
            NumberOfInputChannels = descriptor.NumberOfInputChannels;

            AnalogOutputChannels = Enumerable.Range(0, descriptor.NumberOfOutputChannels).Select(i => (byte)i).ToArray();

            AnalogInputChannels = Enumerable.Range(0, NumberOfInputChannels).Select(i => (byte)i).ToArray();
            // Deferred, so each enumeration re-runs Range and Select; the result does not change
            // because the count is fixed.
            Thresholds = Enumerable.Range(0, NumberOfThresholdPerChannel).Select(i => (byte)i);

            Loggers = Enumerable.Range(0, NumberOfLoggers).Select(i => (byte)i);


            CalculationInstances = Enumerable.Range(0, descriptor.NumberOfCalculationInstances).Select(i => (byte)i);
            LogicInstances = Enumerable.Range(0, descriptor.NumberOfLogicInstances).Select(i => (byte)i);

            // With zero loggers this branch is skipped and LoggersItems stays null, so callers
            // must check it before enumerating.
            if (NumberOfLoggers > 0)
            {
                LoggersItems = Enumerable.Range(0, 24).Select(i => (byte)i);
            }
        }

        /// <summary>
        /// Produces one name per logger, for example RdLoggerConfig_0 and RdLoggerConfig_1 for two
        /// loggers; the result is empty when there are no loggers.
        /// </summary>
        public IEnumerable<string> CreateLoggerConfigurationProperties()
        {
            return Loggers.Select(i => "RdLoggerConfig_" + i);
        }

        /// <summary>
        /// Deferred: the mapper runs again on every enumeration of the result.
        /// </summary>
        public IEnumerable<string> CreatePropertiesNamesForChannels(IEnumerable<byte> channelsNumbers, Func<byte, string> channelToPropertyNameMapper)
        {
            return channelsNumbers.Select(channelToPropertyNameMapper);
        }


        /// <summary>
        /// Pairs every given channel with every threshold, channels outer and thresholds inner, and
        /// materializes the list so each mapper call happens once. Two channels with two thresholds
        /// give the pairs (0,0), (0,1), (1,0), (1,1).
        /// </summary>
        public IEnumerable<string> CreatePropertiesNamesForChannels(IEnumerable<byte> channelsNumbers, Func<byte, byte, string> channelAndThresholdToPropertyNameMapper)
        {
            return channelsNumbers.SelectMany(c => Thresholds.Select(t => channelAndThresholdToPropertyNameMapper(c, t))).ToList();
        }

        /// <summary>
        /// Channel 2 with threshold 1 gives SetReadIdAndReadThresholdConfiguration_2_1.
        /// </summary>
        public string CreateReadThresholdConfigurationPropertyName(byte channelNumber, byte thresholdNumber)
        {
            return string.Format("{0}_{1}_{2}", $"{nameof(ObjectString.SetReadIdAndReadThresholdConfiguration)}", channelNumber,
                thresholdNumber);
        }

        public string CreateReadInputChannelConfigurationPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", $"{nameof(ObjectString.SetReadIdAndReadInputChannelConfiguration)}",
                channelNumber);
        }

        public string CreateReadOutputChannelConfigurationPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", $"{nameof(ObjectString.SetReadIdAndReadOutputChannelConfiguration)}",
                channelNumber);
        }

        public string CreateReadCalculationConfigurationPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", $"{nameof(ObjectString.SetReadIdAndReadCalculationConfiguration)}", channelNumber);
        }


        public string CreateReadLogicConfigurationPropertyName(byte logicInstanceNumber)
        {
            return string.Format("{0}_{1}", $"{nameof(ObjectString.SetReadIdAndReadLogicConfiguration)}", logicInstanceNumber);
        }

        /// <summary>
        /// The SelectMany result selector receives (channel, threshold) in the order
        /// CreateReadThresholdConfigurationPropertyName expects, so this yields every input channel
        /// and threshold combination, channel-major.
        /// </summary>
        public string CreateReadChanneldDataPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", PropertiesNames.SetReadIdAndReadChannelData, channelNumber);
        }

        public string CreateReadThresholdDataPropertyName(byte channelNumber, byte thresholdNumber)
        {
            return string.Format("{0}_{1}_{2}", PropertiesNames.SetReadIdAndReadThresholdData, channelNumber, thresholdNumber);
        }

        public string CreateReadChannelPrioritiesPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", PropertiesNames.SetReadIdAndReadChannelPriorities, channelNumber);
        }

        public IEnumerable<string> GetAllReadThresholdConfigurationProperties()
        {
            return AnalogInputChannels
                .SelectMany(inputChannel => Thresholds, CreateReadThresholdConfigurationPropertyName);
        }

        /// <summary>
        /// One input-channel configuration name per input channel, for example
        /// SetReadIdAndReadInputChannelConfiguration_0.
        /// </summary>
        public IEnumerable<string> GetAllPidReadChannelConfigurationProperties()
        {
            return AnalogInputChannels.Select(CreateReadInputChannelConfigurationPropertyName);
        }
    }
}
