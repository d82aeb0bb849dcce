using System;
using System.Windows;
using System.Windows.Data;

namespace Extension.LightDevices.ValueConverters
{
    /// <summary>
    /// Converter for the textbox. It returns the unset value when the 
    /// value is null. In this way, the textbox shows the value 
    /// of the label.
    /// </summary>
    public class IntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                return System.Convert.ToInt32(value);
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
