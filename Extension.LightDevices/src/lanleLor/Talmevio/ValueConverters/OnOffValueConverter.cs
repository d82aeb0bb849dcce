/*
 * Shows an int status as localized on or off text. Codes other than 0x01 and 0x00 give an empty
 * string, and ConvertBack returns the value unchanged.
 */
namespace lanleLor.Talmevio.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Extension.DALI.Localization;

    public sealed class OnOffValueConverter : IValueConverter
    {
        private const int OnStatus = 0x01;
        
        private const int OffStatus = 0x00;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int, because the unboxing cast throws for any other type,
            // a boxed byte included.
            var intValue = (int)value;
            if (intValue == OnStatus)
            {
                return LocalizableStrings.Messages["OnStatus"];
            }

            if (intValue == OffStatus)
            {
                return LocalizableStrings.Messages["OffStatus"];
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
