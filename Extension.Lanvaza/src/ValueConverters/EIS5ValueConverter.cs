/*
 * Converts a KNX 2-byte floating point word (EIS 5, as the device sends a temperature) to its
 * value and back; a value that is no number gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using lanleLor.Utils;

namespace lanleLor.Lanvaza.ValueConverters
{
    public class EIS5ValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is IConvertible))
            {
                return null;
            }
            return EIS5Type.GetValue(unchecked((short)System.Convert.ToInt32(value)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)EIS5Type.EncodeDouble(System.Convert.ToDouble(value));
        }
    }
}
