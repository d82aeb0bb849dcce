/*
 * Shows a height or slat position (0 top/open .. 255 bottom/closed) as a percentage: 128 gives
 * "50 %".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace lanleLor.Lanvaza.ValueConverters
{
    public class SlatsValueToPercentageConverter : IValueConverter
    {
        /// <summary>
        /// Full scale of a position: 255 maps to 100 %.
        /// </summary>
        private const double LowerEndPosition = 255d;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Strings and values that cannot be converted pass through unchanged rather than being
            // parsed.
            if (!(value is IConvertible) || value is string)
            {
                return value;
            }
            // The "0" format rounds to a whole number: 128 gives 100·128/255 = 50.2, shown as "50
            // %".
            return string.Format(culture, "{0:0} %", 100 * System.Convert.ToDouble(value) / LowerEndPosition);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
