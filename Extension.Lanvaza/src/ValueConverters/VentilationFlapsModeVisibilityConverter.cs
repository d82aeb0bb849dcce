/*
 * Hides an element when the bound mode equals 2 and shows it for any other mode. A null value
 * yields UnsetValue, so the binding falls back to its defaults, and ConvertBack returns the value
 * unchanged.
 */
namespace lanleLor.Lanvaza.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class VentilationFlapsModeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            return (int)value == 2 ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
