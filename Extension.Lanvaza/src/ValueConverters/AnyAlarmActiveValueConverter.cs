/*
 * Combines a channel's alarm flags (wind 1-3, rain, frost, lock, positive control) from a
 * multi-binding into one flag: 1 when any of them is set, otherwise 0.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace lanleLor.Lanvaza.ValueConverters
{
    public class AnyAlarmActiveValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Any(value => value is IConvertible && System.Convert.ToInt32(value) != 0) ? 1 : 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
