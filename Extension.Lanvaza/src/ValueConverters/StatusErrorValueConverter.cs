/*
 * Shows a status flag that signals a fault (motor error, lock, positive control) as the error
 * status when set, otherwise as the default status.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace lanleLor.Lanvaza.ValueConverters
{
    public class StatusErrorValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IConvertible && System.Convert.ToInt32(value) != 0 ? Consts.ErrorStatus : Consts.DefaultStatus;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
