/*
 * Passes the bound value through unchanged for display, and on the way back turns user input into
 * a byte from 0 to 99. Null, empty strings, numbers outside 0–99 and input that cannot become an
 * int all yield DependencyProperty.UnsetValue, which WPF reads as the converter producing no
 * value, so the source is left as it was.
 */
namespace Extension.LightDevices.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Extension.DALI.Localization;

    public class DayLightCompensationFactorValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return DependencyProperty.UnsetValue;
                }

                // make sure the value is not null or empty
                if (value is string && string.IsNullOrEmpty(value.ToString()))
                {
                    return DependencyProperty.UnsetValue;
                }

                // cannot directly cast boxed int to byte, need to change type to int first
                var number = (int)System.Convert.ChangeType(value, typeof(int));

                // Example: "42" becomes the byte 42, while "100" or "-1" give UnsetValue. Text
                // such as "abc" throws FormatException and "3000000000" throws OverflowException
                // in ChangeType, and both are caught below.
                if (number < 0 || number > 99)
                {
                    return DependencyProperty.UnsetValue;
                }

                return (byte)number;
            }
            catch (FormatException)
            {
                return DependencyProperty.UnsetValue;
            }
            catch (OverflowException)
            {
                return DependencyProperty.UnsetValue;
            }
            catch (InvalidCastException)
            {
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
