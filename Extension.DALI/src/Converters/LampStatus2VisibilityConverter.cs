/*
 * Shows an element only when the bound lamp status equals the status named in the converter
 * parameter, and collapses it otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Extension.DALI.Model;

namespace Extension.DALI.Converters
{
    public class LampStatus2VisibilityConverter : MarkupExtension, IValueConverter
    {
        private static LampStatus2VisibilityConverter _lampStatus2VisibilityConverter;

        #region Constructors

        public LampStatus2VisibilityConverter()
        {
        }

        #endregion

        #region Methods

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // One cached instance serves every markup use.
            return _lampStatus2VisibilityConverter ?? (_lampStatus2VisibilityConverter = new LampStatus2VisibilityConverter());
        }

        #endregion

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is parsed by name ignoring case, so "brokenoroff" matches
            // LampStatus.BrokenOrOff. A null or unknown name, or a bound value that is not a
            // LampStatus, collapses the element. A parameter that is not a string throws at the
            // cast.
            if (!Enum.TryParse((string)parameter, true, out LampStatus status) ||
                !(value is LampStatus))
                return Visibility.Collapsed;

            return (LampStatus)value == status ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
