/*
 * Holds value ranges for temperature and contact inputs, each as a declared range and a wider
 * accepted range, both for PtX inputs on channels B and D and per signal type.
 */
using System;
using System.Collections.Generic;

namespace lanleLor.AnalogDevice.Model
{
    public static class TemperatureSensorsValueRanges
    {
        /// <summary>
        /// The declared range is 0 to 10, while the accepted range below goes up to 11.
        /// </summary>
        public const double DeclaredMinValueForPtXOnChannelsBD = 0.0;
        public const double DeclaredMaxValueForPtXOnChannelsBD = 10;
        public const double MinValueForPtXOnChannelsBD = 0.0;
        public const double MaxValueForPtXOnChannelsBD = 11;

        public const byte ChannelBNumber = 1;
        public const byte ChannelDNumber = 3;

        /// <summary>
        /// Accepted limits per signal type, given as (minimum, maximum). The Pt and KTY types
        /// accept -100 to 220, which is wider than their declared -50 to 150, while contact
        /// detection is 0 to 1 in both tables. Signal types that are not listed have no entry, so
        /// the indexer throws KeyNotFoundException for them.
        /// </summary>
        public static readonly Dictionary<SignalType, Tuple<double, double>> MinMaxValuesForChannels = new Dictionary<SignalType, Tuple<double, double>>
        {
            [SignalType.ContactLevelDetection] = new Tuple<double, double>(0D, 1D),
            [SignalType.Pt100_2Conductor_50_150] = new Tuple<double, double>(-100, 220),
            [SignalType.Pt100_3Conductor_50_150] = new Tuple<double, double>(-100, 220),
            [SignalType.Pt1000_2Conductor_1000_50_150] = new Tuple<double, double>(-100, 220),
            [SignalType.Pt1000_3Conductor_1000_50_150] = new Tuple<double, double>(-100, 220),
            [SignalType.Kt_Kty_50_150] = new Tuple<double, double>(-100, 220)
        };

        /// <summary>
        /// The declared ranges sit inside the accepted ones; for example, 160 on a Pt100 input lies
        /// outside the declared range but inside the accepted one.
        /// </summary>
        public static readonly Dictionary<SignalType, Tuple<double, double>> DeclaredMinMaxValuesForChannels = new
            Dictionary<SignalType, Tuple<double, double>>
            {
                [SignalType.ContactLevelDetection] = new Tuple<double, double>(0D, 1D),
                [SignalType.Pt100_2Conductor_50_150] = new Tuple<double, double>(-50, 150),
                [SignalType.Pt100_3Conductor_50_150] = new Tuple<double, double>(-50, 150),
                [SignalType.Pt1000_2Conductor_1000_50_150] = new Tuple<double, double>(-50, 150),
                [SignalType.Pt1000_3Conductor_1000_50_150] = new Tuple<double, double>(-50, 150),
                [SignalType.Kt_Kty_50_150] = new Tuple<double, double>(-50, 150)
            };
    }
}
