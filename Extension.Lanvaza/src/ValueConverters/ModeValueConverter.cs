/*
 * Shows a channel's operating mode (0 blinds, 1 shutter, 2 ventilation flaps, 3 unused) by its
 * localized name.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using lanleLor.Lanvaza.Localization;

namespace lanleLor.Lanvaza.ValueConverters
{
    public class ModeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The invariant culture keeps the key a plain digit string, for example byte 1 gives
            // "1".
            var key = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            // A mode with no localized entry is shown as its raw value instead.
            return key != null && LocalizableStrings.Messages.Contains(key) ? LocalizableStrings.Messages[key] : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way, so converting back is refused.
            throw new NotSupportedException();
        }
    }
}
