/*
 * Converts between physical values and the device's 0 to 10000 scale along a straight line through
 * a channel's (min, max) range, and formats results with a unit.
 */
using System;

namespace lanleLor.Aax.Model
{
    /// <summary>
    /// Provides transformar functionality for values sent from and to the device.
    /// </summary>
    internal class AaxValueTransformer
    {
        private const ushort MaxInputValue = 10000;

        public ushort ScalePhysicalValue(object value, byte channelIndex, Tuple<double, double> minMaxInfoForChannel)
        {
            var castValue = (double) Convert.ChangeType(value, typeof(double));
            double min = minMaxInfoForChannel.Item1;
            double max = minMaxInfoForChannel.Item2;
            // This simplifies to 10000 × (v − min) / (max − min): with range (0, 10) a value of 5
            // gives 5000, and the cast to ushort drops any fraction.
            return (ushort) (((-1) * MaxInputValue / (min - max)) * castValue + ((MaxInputValue / (min - max)) * min));
        }

        public double CalculateOutputValue(ushort value, byte channelIndex, Tuple<double, double> minMaxInfoForChannel)
        {
            double min = minMaxInfoForChannel.Item1;
            double max = minMaxInfoForChannel.Item2;
            // Inverse of the scaling above: 5000 in range (0, 10) gives 5.
            return ((max - min) / MaxInputValue) * value + min;
        }

        public string RenderOutputValue(ushort value, byte channelIndex, Tuple<double, double> minMaxInfoForChannel, string unit)
        {
            // F1 keeps one decimal and uses the current culture's separator, for example "5.0 V".
            return String.Format("{0:F1} {1}", CalculateOutputValue(value, channelIndex, minMaxInfoForChannel), unit);
        }
        public double ScalePhysicalValue(byte percentage, byte channelIndex, Tuple<double, double> minMaxInfoForChannel)
        {
            // Takes a 0 to 100 percentage straight to the physical range: 50 in (0, 10) gives 5.
            double value = percentage / 100.0;
            double range = minMaxInfoForChannel.Item2 - minMaxInfoForChannel.Item1;
            return minMaxInfoForChannel.Item1 + value * range;
        }
    }
}
