/*
 * Maps a strength value linearly to a percentage text, from -40 at 100.0% to -96 at 0.0%, so -68
 * gives "50.0%". Values outside that range are not clamped, and the invariant culture keeps the
 * dot as the decimal separator.
 */
using lanleLor.EnOcean.Interfaces;
using Knx.Falcon;
using System;
using System.Globalization;

namespace lanleLor.EnOcean.Model
{
    public class SignalStrengthRenderer : ISignalStrengthRenderer
    {
        public string RenderSignalStrength(int rawSignalStrength)
        {
            var normalizedRawSignalStrength = rawSignalStrength + 40;
            var percentageValue = 100 - 100 * normalizedRawSignalStrength / -56.0;
            return String.Format(CultureInfo.InvariantCulture, "{0:0.0}%", percentageValue);
        }
    }
}
