/*
 * Sorts signal types into voltage, current, resistance and temperature groups and maps them to a
 * unit string. ChannelInformationBase uses these groups to decide where a channel's range comes
 * from.
 */
namespace lanleLor.AnalogDevice.Model
{
    public static class SignalTypeExtensionMethods
    {
        /// <summary>
        /// The five temperature types here are the same set that IsTemperatureSignal accepts.
        /// Signal01000Ohm and any type not listed return an empty string, so the resistance signal
        /// has no unit.
        /// </summary>
        public static string GetUnit(this SignalType signalType)
        {
            switch (signalType)
            {
                case SignalType.Signal01V:
                case SignalType.Signal05V:
                case SignalType.Signal010V:
                case SignalType.Signal110V:
                    return "V";
                case SignalType.Signal020mA:
                case SignalType.Signal420mA:
                    return "mA";
                case SignalType.Pt100_2Conductor_50_150:
                case SignalType.Pt1000_2Conductor_1000_50_150:
                case SignalType.Kt_Kty_50_150:
                case SignalType.Pt100_3Conductor_50_150:
                case SignalType.Pt1000_3Conductor_1000_50_150:
                    return "°C";
                case SignalType.RainAmount:
                    return "l";
                default:
                    return string.Empty;
            }
        }

        public static bool IsVoltageSignal(this SignalType signalType)
        {
            return signalType == SignalType.Signal01V || signalType == SignalType.Signal05V ||
                   signalType == SignalType.Signal010V || signalType == SignalType.Signal110V;
        }

        /// <summary>
        /// Only Signal01000Ohm counts as a resistance signal.
        /// </summary>
        public static bool IsResistanceSignal(this SignalType signalType)
        {
            return signalType == SignalType.Signal01000Ohm;
        }

        public static bool IsCurrentSignal(this SignalType signalType)
        {
            return signalType == SignalType.Signal020mA || signalType == SignalType.Signal420mA;
        }

        public static bool IsTemperatureSignal(this SignalType signalType)
        {
            return signalType == SignalType.Pt100_2Conductor_50_150 || signalType == SignalType.Pt100_3Conductor_50_150 ||
                   signalType == SignalType.Pt1000_2Conductor_1000_50_150 ||
                   signalType == SignalType.Pt1000_3Conductor_1000_50_150 ||
                   signalType == SignalType.Kt_Kty_50_150;
        }
    }
}
