/*
 * Gives min and max pairs, as double tuples, for a channel's declared range, for its value and for
 * one threshold.
 */
using System;

namespace lanleLor.AnalogDevice.Model
{
    public interface IChannelInformation
    {
        System.Tuple<double, double> GetDeclaredMinMaxValuesForChannel(byte channelNumber);
        System.Tuple<double, double> GetMinMaxValuesForChannelValue(byte channelNumber);
        System.Tuple<double, double> GetMinMaxValuesForThreshold(byte channelNumber, byte thresholdNumber);
    }
}
