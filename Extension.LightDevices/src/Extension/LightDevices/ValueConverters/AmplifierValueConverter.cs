/*
 * WPF binding converter that turns a raw byte array into localized amplifier text by reading its
 * second byte; any other value passes through unchanged.
 */
using System;
using System.Windows.Data;
using Extension.DALI.Localization;

namespace Extension.LightDevices.ValueConverters
{
    public class AmplifierValueConverter : IValueConverter
    {
        /// <summary>
        /// Codes compared against data[1]; CurrentSetPointReadEventArgs maps the same byte values
        /// to labels.
        /// </summary>
        public const byte SensAmp01 = 0x01;
        public const byte SensAmp04 = 0x02;
        public const byte SensAmp08 = 0x03;
        public const byte SensAmpCobj = 0xFD;
        public const byte SensAmpCalc = 0xFE;
        public const byte SensAmpNone = 0xFF;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Needs at least two bytes because the code sits at index 1; shorter arrays and
            // non-array values fall through and are returned as they are.
            if ((value is byte[] data) && data.Length >= 2)
                switch (data[1])
                {
                    case SensAmp01:
                        return LocalizableStrings.Messages["Low"];
                    case SensAmp04:
                        return LocalizableStrings.Messages["Normal"];
                    case SensAmp08:
                        return LocalizableStrings.Messages["High"];
                    case SensAmpCobj:
                        return LocalizableStrings.Messages["ObjProp"];
                    case SensAmpCalc:
                        return LocalizableStrings.Messages["Calculated"];
                    case SensAmpNone:
                        return LocalizableStrings.Messages["Not Available"];
                    // Any unlisted code, for example 0x10, yields the same text as SensAmpNone.
                    default:
                        return LocalizableStrings.Messages["Not Available"];
                }

            return value;
        }

        /// <summary>
        /// The value comes back untouched, so the binding is one-way in effect.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
