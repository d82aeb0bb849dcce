/*
 * Turns a nullable flag into a localised status word: Yes for true, No for false, and NotCapable
 * when there is no value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Extension.DALI.Localization;

namespace Extension.DALI.Converters
{
    public class NullableBool2StatusString : System.Windows.Markup.MarkupExtension, IValueConverter
    {
        private static NullableBool2StatusString _nullableBool2StatusString;

        #region Constructors
        public NullableBool2StatusString()
        {
        }

        #endregion

        #region Methods

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // One cached instance serves every markup use.
            return _nullableBool2StatusString ?? (_nullableBool2StatusString = new NullableBool2StatusString());
        }
        #endregion

        #region IValueConverter
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast yields no value both for null and for anything that is not a bool, so
            // both cases show NotCapable rather than failing.
            var status = value as bool?;
            if (!status.HasValue)
                return LocalizableStrings.Messages["NotCapable"];

            if (!status.Value)
                return LocalizableStrings.Messages["No"];

            return LocalizableStrings.Messages["Yes"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
