/*
 * Shows an element only when the bound LampStatus equals the status named in the converter
 * parameter, compared case-insensitively against the enum names. Any other status, a parameter
 * that does not parse, or a value that is not a LampStatus collapses the element.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.Views.Dali.Converters
{
    public class LampStatus2VisibilityConverter : MarkupExtension, IValueConverter
    {
        private static LampStatus2VisibilityConverter _lampStatus2VisibilityConverter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _lampStatus2VisibilityConverter ?? (_lampStatus2VisibilityConverter = new LampStatus2VisibilityConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LampStatus status;

            // The parameter is cast to string, so a non-string parameter throws instead of
            // collapsing. Example: the parameter "lampfailure" matches LampStatus.LampFailure.
            if (!Enum.TryParse((string) parameter, true, out status) || !(value is LampStatus))
            {
                return Visibility.Collapsed;
            }

            return (LampStatus) value == status ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
