/*
 * Decodes the payload of a meter's start or stop setting and takes the layout from the meter's
 * configured start or stop type. Only the property that fits that type is filled; the others keep
 * their defaults.
 */
using System;
using System.Linq;
using lanleLor.Quasator.Utils;

namespace lanleLor.Quasator.Model
{
    public class StartOrStopParameters
    {
        public StartOrStop StartOrStop { get; }
        public Meter Meter { get; }

        public double Limit { get; }
        public TimeSpan Duration { get; }
        public Tuple<byte, TimeSpan> CurrentTime { get; }

        public StartOrStopParameters(StartOrStop startOrStop, Meter meter, MeterConfiguration meterConfiguration, byte[] data)
        {
            StartOrStop = startOrStop;
            Meter = meter;

            if (StartOrStop == StartOrStop.Start)
            {
                switch (meterConfiguration.StartType)
                {
                    // Only a time start reads the payload here; other start types leave every
                    // value at its default.
                    case StartType.Time:
                        var time = QuasatorUtils.Bytes2TimeConverter(data);
                        var day = QuasatorUtils.Bytes2DayConverter(data);
                        CurrentTime = new Tuple<byte, TimeSpan>(day, time);
                        break;
                }
            }
            else if (startOrStop == StartOrStop.Stop)
            {
                switch (meterConfiguration.StopType)
                {
                    case StopType.Limit:
                        // The limit is big-endian thousandths: 00 00 27 10 reads as 10000, which
                        // gives 10.0.
                        Limit = BitConverter.ToInt32(data.Reverse().ToArray(), 0) / 1000d;
                        break;
                    case StopType.Duration:
                        Duration = QuasatorUtils.Bytes2DurationConverter(data);
                        break;
                    // A time stop uses the same packed day-and-time layout as a time start.
                    case StopType.Time:
                        var time = QuasatorUtils.Bytes2TimeConverter(data);
                        var day = QuasatorUtils.Bytes2DayConverter(data);
                        CurrentTime = new Tuple<byte, TimeSpan>(day, time);
                        break;
                }
            }
        }
    }
}
