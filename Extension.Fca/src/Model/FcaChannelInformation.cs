/*
 * Supplies value ranges for the analog input channels of an FCA device. Each query finds the
 * channel's configuration in the device's AnalogInputChannelConfigurations by position, looks up
 * its signal type in a fixed table, and falls back to -50 to 150 when the channel number is past
 * the end or the type is not listed. A binary input gives 0 to 1, and every listed temperature
 * type gives -50 to 150.
 */
using lanleLor.AnalogDevice.Model;
using lanleLor.Fca.Devices;
using System.Linq;
using System;
using System.Collections.Generic;

namespace lanleLor.Fca.Model
{
    public class FcaChannelInformation : IChannelInformation
    {
        private readonly IFcaDevice _device;
        
        public FcaChannelInformation(IFcaDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// The fallback covers both unlisted signal types and channel numbers beyond the
        /// configurations; it equals the temperature range, so those channels cannot be told apart
        /// by range.
        /// </summary>
        private static readonly Tuple<double, double> DefaultValue = new Tuple<double, double>(-50, 150);

        private static readonly Dictionary<SignalType, Tuple<double, double>> MinMaxValues = new Dictionary<SignalType, Tuple<double, double>> 
        { 
            { SignalType.InputBinary, new Tuple<double, double>(0, 1) },
            { SignalType.InputTemperature, new Tuple<double, double>(-50, 150) },
            { SignalType.InputTemperatureHum, new Tuple<double, double>(-50, 150) },
            { SignalType.InputTemperatureOhm, new Tuple<double, double>(-50, 150) },
            { SignalType.InputTemperatureRh, new Tuple<double, double>(-50, 150) },
            { SignalType.InputTemperatureNtc, new Tuple<double, double>(-50, 150) },
        };

        /// <summary>
        /// The declared range is the same as the value range here.
        /// </summary>
        public Tuple<double, double> GetDeclaredMinMaxValuesForChannel(byte channelNumber)
        {
            return GetMinMaxValuesForChannelValue(channelNumber);
        }

        public Tuple<double, double> GetMinMaxValuesForChannelValue(byte channelNumber)
        {
            // Count and ElementAt walk the configurations on every call; on a device with 3
            // configurations, channel 3 returns the default instead of throwing.
            if (channelNumber >= _device.AnalogInputChannelConfigurations.Count())
            {
                return DefaultValue;
            }

            var channelCfg = _device.AnalogInputChannelConfigurations.ElementAt(channelNumber);

            return GetMinMaxValue(channelCfg.SignalType);
        }

        /// <summary>
        /// The threshold number is not used, so every threshold of a channel gets the channel's own
        /// value range.
        /// </summary>
        public Tuple<double, double> GetMinMaxValuesForThreshold(byte channelNumber, byte thresholdNumber)
        {
            if (channelNumber >= _device.AnalogInputChannelConfigurations.Count())
            {
                return DefaultValue;
            }

            var channelCfg = _device.AnalogInputChannelConfigurations.ElementAt(channelNumber);

            return GetMinMaxValue(channelCfg.SignalType);
        }

        private Tuple<double, double> GetMinMaxValue(SignalType signalType)
        {
            if (MinMaxValues.TryGetValue(signalType, out var result))
            {
                return result;
            }

            return DefaultValue;
        }
    }
}
