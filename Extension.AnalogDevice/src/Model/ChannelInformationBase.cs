/*
 * Works out value ranges for an analog input channel from its configuration. Depending on the
 * case, the range comes from fixed values for channels 1 and 3 of three-conductor Pt sensors, from
 * temperature range tables, from the configured output limits, or from a default of -1000 to 1000.
 * Each method takes the channel's entry from the model's ChannelsConfigurations and casts it to
 * StandardAnalogInputChannelConfiguration. A channel number past the end, or a configuration of
 * another type, therefore throws.
 */
namespace lanleLor.AnalogDevice.Model
{
    using System;
    using System.Linq;

    using lanleLor.AnalogDevice.Communication.Parsers;
    using lanleLor.AnalogDevice.Interfaces;
    using lanleLor.Utils;

    public abstract class ChannelInformationBase : IChannelInformation
    {
        protected IAnalogDevice Model;

        protected ChannelInformationBase(IAnalogDevice analogDevice)
        {
            Model = analogDevice;
        }

        /// <summary>
        /// Declared range: three-conductor Pt channels 1 and 3 get 0 to 10. Other temperature
        /// signals look up the declared table by indexer, which throws if the signal type has no
        /// entry. Everything else falls back to the value range.
        /// </summary>
        public virtual Tuple<double, double> GetDeclaredMinMaxValuesForChannel(byte channelNumber)
        {
            var channelConfiguration = (StandardAnalogInputChannelConfiguration)Model.ChannelsConfigurations.ElementAt(channelNumber);
            SignalType signalType = channelConfiguration.SignalType;
            if (signalType == SignalType.Pt100_3Conductor_50_150 || signalType == SignalType.Pt1000_3Conductor_1000_50_150)
            {
                if (channelNumber == 1 || channelNumber == 3)
                {
                    return new Tuple<double, double>(0, 10);
                }
            }

            if (signalType.IsTemperatureSignal())
            {
                return TemperatureSensorsValueRanges.DeclaredMinMaxValuesForChannels[channelConfiguration.SignalType];
            }

            return GetMinMaxValuesForChannelValue(channelNumber);
        }

        public virtual Tuple<double, double> GetMinMaxValuesForChannelValue(byte channelNumber)
        {
            var channelConfiguration = (StandardAnalogInputChannelConfiguration)Model.ChannelsConfigurations.ElementAt(channelNumber);
            SignalType signalType = channelConfiguration.SignalType;
            AnalogObjectDataType objectDataType = channelConfiguration.ObjectDataType;

            // Same channels 1 and 3 case as the declared range, but the value range reaches 11
            // instead of 10.
            if (signalType == SignalType.Pt100_3Conductor_50_150 || signalType == SignalType.Pt1000_3Conductor_1000_50_150)
            {
                if (channelNumber == 1 || channelNumber == 3)
                {
                    return new Tuple<double, double>(0, 11);
                }
            }

            Tuple<double, double> temperatureMinMaxValues;
            // Signal types found in this table return before the data type is considered; all
            // others use the configured output limits.
            if (TemperatureSensorsValueRanges.MinMaxValuesForChannels.TryGetValue(signalType, out temperatureMinMaxValues))
            {
                return temperatureMinMaxValues;
            }
            switch (objectDataType)
            {
                case AnalogObjectDataType.BIT16_FLOAT:
                case AnalogObjectDataType.BIT16_SIGNED_INTEGER:
                case AnalogObjectDataType.BIT16_UNSIGNED_INTEGER:
                case AnalogObjectDataType.BIT16:
                    return ScaleValue(channelConfiguration);
                // 32-bit types multiply the limits by ScaleFactor, so limits 0 and 100 with a
                // factor of 0.1 give 0 to 10. 16-bit types keep the limits as configured.
                case AnalogObjectDataType.BIT32_FLOAT:
                case AnalogObjectDataType.BIT32_INTEGER:
                    {
                        var lower = channelConfiguration.OutputValueAtLowerLimit * channelConfiguration.ScaleFactor;
                        var upper = channelConfiguration.OutputValueAtUpperLimit * channelConfiguration.ScaleFactor;
                        return new Tuple<double, double>(lower, upper);
                    }
                default:
                    return new Tuple<double, double>(-1000, 1000);
            }
        }

        /// <summary>
        /// Threshold range: voltage, current and resistance signals use the output limits, scaled
        /// only for floating point data types. Temperature signals use the declared table through
        /// TryGetValue, so a missing entry falls through to -1000 to 1000 instead of throwing.
        /// </summary>
        public virtual Tuple<double, double> GetMinMaxValuesForThreshold(byte channelNumber, byte thresholdNumber)
        {
            var channelConfiguration = (StandardAnalogInputChannelConfiguration)Model.ChannelsConfigurations.ElementAt(channelNumber);

            if (channelConfiguration.SignalType == SignalType.Pt100_3Conductor_50_150 || channelConfiguration.SignalType == SignalType.Pt1000_3Conductor_1000_50_150)
            {
                if (channelNumber == 1 || channelNumber == 3)
                {
                    return new Tuple<double, double>(0, 10);
                }
            }

            if (channelConfiguration.SignalType.IsVoltageSignal() || channelConfiguration.SignalType.IsCurrentSignal() || channelConfiguration.SignalType.IsResistanceSignal())
            {
                double lower = channelConfiguration.OutputValueAtLowerLimit;
                double upper = channelConfiguration.OutputValueAtUpperLimit;
                if (Utils.IsFloatingPointType(channelConfiguration.ObjectDataType))
                {
                    lower = lower * channelConfiguration.ScaleFactor;
                    upper = upper * channelConfiguration.ScaleFactor;
                }

                return new Tuple<double, double>(lower, upper);
            }

            Tuple<double, double> temperatureMinMaxValues;
            if (TemperatureSensorsValueRanges.DeclaredMinMaxValuesForChannels.TryGetValue(channelConfiguration.SignalType, out temperatureMinMaxValues))
            {
                return temperatureMinMaxValues;
            }
            return new Tuple<double, double>(-1000, 1000);
        }

        /// <summary>
        /// Returns the output limits as configured, without applying ScaleFactor.
        /// </summary>
        private Tuple<double, double> ScaleValue(StandardAnalogInputChannelConfiguration channelConfiguration)
        {
            double scaledLowerLimit = channelConfiguration.OutputValueAtLowerLimit;
            double scaledUpperLimit = channelConfiguration.OutputValueAtUpperLimit;

            return new Tuple<double, double>(scaledLowerLimit, scaledUpperLimit);
        }
    }
}
