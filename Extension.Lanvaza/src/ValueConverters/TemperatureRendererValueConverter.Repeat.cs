/*
 * Formats a temperature as a rounded whole number followed by °C, decoding the raw value through
 * EIS5ValueConverter, and parses such text back the same way.
 */
namespace lanleLor.Lanvaza.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class TemperatureRendererValueConverter : IValueConverter
    {
        const string CelsiusDegreeCharacter = "°C";
        static readonly EIS5ValueConverter EIS5ValueConverter = new EIS5ValueConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return Math.Round(System.Convert.ToDouble(EIS5ValueConverter.Convert(value, typeof(int?), parameter, culture))) + CelsiusDegreeCharacter;
            }
            catch (Exception)
            {
                // Any exception while decoding or converting shows "-°C" instead of a number.
                return "-" + CelsiusDegreeCharacter;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var inValue = (string)value;
            // The unit is stripped before int.Parse, so the text must be a whole number with or
            // without °C; other text throws.
            return EIS5ValueConverter.ConvertBack(int.Parse(inValue.Replace(CelsiusDegreeCharacter, string.Empty)), targetType, parameter, culture);
        }
    }
}
