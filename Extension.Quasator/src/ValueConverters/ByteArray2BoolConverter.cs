/*
 * XAML value converter that shows a byte array as a bool: the result is true only when the value
 * is a byte[] whose first byte is 1, such as QuasatorProperties.On.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace lanleLor.Quasator.ValueConverters
{

    public class ByteArray2BoolConverter : MarkupExtension, IValueConverter
    {
        private static ByteArray2BoolConverter _byteArray2BoolConverter;

        /// <summary>
        /// Used as a markup extension, every XAML use gets the same lazily created instance.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _byteArray2BoolConverter ??
                   (_byteArray2BoolConverter = new ByteArray2BoolConverter());
        }
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var data = value as byte[];
            return data != null && data[0] == 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back is not supported, so bindings that use this converter must be
            // one-way.
            throw new NotImplementedException();
        }

        #endregion
    }
}
