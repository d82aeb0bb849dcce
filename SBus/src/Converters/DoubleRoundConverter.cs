/*
 * A WPF binding converter that rounds a double for display to the number of digits given in the
 * converter parameter, 2 by default. Text coming back is parsed to a double.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace lanleLor.SBus.Converters
{
    public class DoubleRoundConverter : IValueConverter
    {
        private int _digitsPrecision = 2;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            int digitsPrecision = _digitsPrecision;
            if (parameter != null)
            {
                // The parsed value applies to this call only; the field keeps the default.
                digitsPrecision = int.Parse(parameter.ToString());
            }

            return Math.Round((double)value, digitsPrecision);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parses with the binding culture, the same one used to format the value.
            return double.Parse((string)value, culture);
        }
    }
}
