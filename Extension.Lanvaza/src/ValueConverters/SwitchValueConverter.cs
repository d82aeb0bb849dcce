/*
 * Combines a switch state and a source flag from a multi-binding into the displayed value. A
 * switch-control source passes the state through unchanged, while any other source shows the
 * inverse: 0 becomes 255 and anything else becomes 0.
 */
namespace lanleLor.Lanvaza.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class SwitchValueConverter : IMultiValueConverter
    {
        public const int Off = 0;
        public const int On = 255;

        public const int SourceIsStatusControl = 0;
        public const int SourceIsSwitchControl = 1;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns Off while either binding has no value yet, so the casts below never see
            // UnsetValue.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return Off;
            }

            var state = (int)values[0];
            var source = (int)values[1];

            if (source == 1)
            {
                return state;
            }

            return state == Off ? On : 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new[] { value };
        }
    }
}
