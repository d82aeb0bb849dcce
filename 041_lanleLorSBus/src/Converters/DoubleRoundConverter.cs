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

            if (parameter != null)
            {
                // The parsed value is stored in the field, so it stays in effect for later calls
                // on the same instance that pass no parameter.
                _digitsPrecision = int.Parse(parameter.ToString());
            }

            return Math.Round((double)value, _digitsPrecision);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parses with the current thread culture, because no culture is passed to
            // double.Parse.
            return double.Parse((string)value);
        }
    }
}
