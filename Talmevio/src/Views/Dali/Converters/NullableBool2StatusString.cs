/*
 * Turns a nullable bool into a localized status word. Null becomes the NotCapable message, false
 * becomes No and true becomes Yes. Each word is looked up in LocalizableStrings.Messages at every
 * conversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Extension.DALI.Localization;

namespace lanleLor.Talmevio.Views.Dali.Converters
{
    public class NullableBool2StatusString : MarkupExtension, IValueConverter
    {
        private static NullableBool2StatusString _nullableBool2StatusString;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _nullableBool2StatusString ?? (_nullableBool2StatusString = new NullableBool2StatusString());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast yields null for anything that is not a bool, so such values also show
            // NotCapable.
            var status = value as bool?;

            if (!status.HasValue)
                return LocalizableStrings.Messages["NotCapable"];
            
            if (!status.Value)
                return LocalizableStrings.Messages["No"];

            return LocalizableStrings.Messages["Yes"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
