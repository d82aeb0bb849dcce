/*
 * Event data for a set-point read: the first payload byte becomes CurrentSetPoint and the second
 * the amplifier code, which is also rendered as text pairing the raw number with a localized
 * label.
 */
using Extension.DALI.Localization;

namespace lanleLor.Talmevio.Events
{
    public class CurrentSetPointReadEventArgs : DataReceivedEventArgsBase
    {
        /// <summary>
        /// Same byte values as in AmplifierValueConverter, but an unknown code renders here as an
        /// empty label instead of a fallback text.
        /// </summary>
        private const byte SensAmp01 = 0x01;

        private const byte SensAmp04 = 0x02;

        private const byte SensAmp08 = 0x03;

        private const byte SensAmpCobj = 0xFD;

        private const byte SensAmpCalc = 0xFE;

        private const byte SensAmpNone = 0xFF;

        public byte CurrentSetPoint { get; }

        public byte AmplifierValue { get; }

        public string AmplifierValueRendered { get; }

        public CurrentSetPointReadEventArgs(byte channel, byte[] data) : base(channel)
        {
            // data must hold at least two bytes; a shorter array throws IndexOutOfRangeException.
            CurrentSetPoint = data[0];
            AmplifierValue = data[1];

            var renderedAmplifierValue = RendereAmplifierValue(AmplifierValue);

            // Parentheses wrap only a non-empty label: code 2 gives "2 (" plus the Normal text
            // plus ")", while an unknown code 16 gives "16 " with a trailing space.
            if (renderedAmplifierValue != string.Empty)
                renderedAmplifierValue = "(" + renderedAmplifierValue + ")";

            AmplifierValueRendered = $"{AmplifierValue} {renderedAmplifierValue}";
        }

        private string RendereAmplifierValue(int rawValue)
        {
            switch (rawValue)
            {
                case SensAmp01:
                    return LocalizableStrings.Messages["Low"].ToString();
                case SensAmp04:
                    return LocalizableStrings.Messages["Normal"].ToString();
                case SensAmp08:
                    return LocalizableStrings.Messages["High"].ToString();
                case SensAmpCobj:
                    return LocalizableStrings.Messages["ObjProp"].ToString();
                case SensAmpCalc:
                    return LocalizableStrings.Messages["Calculated"].ToString();
                case SensAmpNone:
                    return LocalizableStrings.Messages["NotAvailable"].ToString();
                default:
                    return string.Empty;
            }
        }
    }
}
