/*
 * Merges several bound Visibility values into one: the result is Visible only when every input is
 * Visible, and Collapsed when any input is Hidden or Collapsed or any binding has no value yet.
 */
#region

using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

#endregion

namespace lanleLor.Lanvaza.ValueConverters
{
    public class MotorErrorVisiblityMultiValueConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return Visibility.Collapsed;
            }

            // Each value must be a Visibility, or the cast throws; an empty values array gives
            // Visible, since All holds for no elements.
            if (values.Select(v => (Visibility) v).All(v => v == Visibility.Visible))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            CultureInfo culture)
        {
            return new object[] {};
        }

        #endregion
    }
}
