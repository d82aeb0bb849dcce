/*
 * Supplies the allowed minimum and maximum for the weather station's channel values and thresholds
 * as (min, max) tuples. The values come from two fixed nine-entry tables indexed by channel
 * number. Only one range depends on state: for channel 7, the sensor type read from WzsModel can
 * replace the table entry.
 */
using System;
using System.Collections.Generic;

using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Wzs.Model
{
    internal class WzsChannelInformation : IWzsChannelInformation
    {
        /// <summary>
        /// Indexed by channel number, not by threshold number. Valid positions are 0 to 8, so a
        /// channel number of 9 or more makes the list indexer throw ArgumentOutOfRangeException.
        /// </summary>
        private static readonly List<Tuple<double, double>> ThresholdMinMaxValues = new List<Tuple<double, double>>()
                                                                     {
                                                                         new Tuple<double, double>(0, 100000), //Temperature lower value
                                                                         new Tuple<double, double>(0, 100000), //Temperature upper value
                                                                         new Tuple<double, double>(0, 100000), //Humidity lower value
                                                                         new Tuple<double, double>(0, 998), //Humidity upper value
                                                                         new Tuple<double, double>(0, 1), //Wind calm value
                                                                         new Tuple<double, double>(-30, 50), //Wind calm temperature
                                                                         new Tuple<double, double>(0, 1), //Temperature calibration on/off
                                                                         new Tuple<double, double>(2.5, 24), //Rain sensitifity
                                                                         new Tuple<double, double>(-50, 150), //Temperature calibration 
                                                                     };

        /// <summary>
        /// Indexed by channel number 0 to 8, with each position's meaning given by its trailing
        /// comment; a larger number throws ArgumentOutOfRangeException.
        /// </summary>
        private static readonly List<Tuple<double, double>> ChannelsMinMaxValues = new List<Tuple<double, double>>()
                                                                                   {
                                                                                       new Tuple<double, double>(0, 100000), //Temperature
                                                                                       new Tuple<double, double>(0, 100000), //Humidity
                                                                                       new Tuple<double, double>(0, 100000), //Solar radiation
                                                                                       new Tuple<double, double>(0, 1000), //Wind speed
                                                                                       new Tuple<double, double>(0, 1), //Rain
                                                                                       new Tuple<double, double>(-80, 150), //Temperature sensor
                                                                                       new Tuple<double, double>(0, 1), //Wind
                                                                                       new Tuple<double, double>(0, 24), //Rain
                                                                                       new Tuple<double, double>(-90, 190), //Temperature calibrated
                                                                                   };

        private const byte WindSpeedChannel = 7;
        /// <summary>
        /// Read only for channel 7, so calls for other channels work even while this is still null.
        /// For channel 7, both it and its ReadDateTimeConf must be set.
        /// </summary>
        public IWzsModel WzsModel { get; set; }
        /// <summary>
        /// Declared and value ranges are the same here: this just forwards to
        /// GetMinMaxValuesForChannelValue.
        /// </summary>
        public Tuple<double, double> GetDeclaredMinMaxValuesForChannel(byte channelNumber)
        {
            return GetMinMaxValuesForChannelValue(channelNumber);
        }

        public Tuple<double, double> GetMinMaxValuesForChannelValue(byte channelNumber)
        {
            // The && short-circuits, so WzsModel is touched only for channel 7. With a
            // CombinedRainWind sensor, channel 7 gets (0, 50) instead of the table's (0, 24); any
            // other sensor type keeps (0, 24).
            if (channelNumber == WindSpeedChannel && WzsModel.ReadDateTimeConf.SensorType == AnalogDetectedSensorType.CombinedRainWind)
            {
                return new Tuple<double, double>(0, 50);
            }

            return ChannelsMinMaxValues[channelNumber];
        }

        /// <summary>
        /// thresholdNumber does not affect the result: every threshold of a channel gets the same
        /// range, found by channel number. For example, channel 8 gives (-50, 150) for each of its
        /// thresholds.
        /// </summary>
        public Tuple<double, double> GetMinMaxValuesForThreshold(byte channelNumber, byte thresholdNumber)
        {
            return ThresholdMinMaxValues[channelNumber];
        }
    }
}
