/*
 * Turns a culture name such as "de-DE" into the name a user reads ("Deutsch (Deutschland)"); a
 * name no culture has is shown as it is.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace lanleLor.GUI.ValueConverters
{
    public class CultureNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value as string;
            if (string.IsNullOrEmpty(name))
                return name;

            try
            {
                return CultureInfo.GetCultureInfo(name).NativeName;
            }
            catch (CultureNotFoundException)
            {
                return name;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
