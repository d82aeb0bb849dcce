using System;
using System.Globalization;
using System.Windows.Data;

namespace lanleLor.Lanvaza.ValueConverters
{
    public class TemperatureRendererValueConverter : IValueConverter
    {
        #region Private Constants & Static Readonly's

        private const string CelsiusDegreeCharacter = "°C";

        #endregion

        #region Private Static Readonly Fields

        private static readonly EIS5ValueConverter EIS5ValueConverter = new EIS5ValueConverter();

        #endregion

        #region Implementation of IValueConverter

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var temperature = System.Convert.ToDouble(EIS5ValueConverter.Convert(value, typeof (int?), parameter, culture));

                return $"{Math.Round(temperature)}{CelsiusDegreeCharacter}";
            }
            catch (Exception)
            {
                return "-°C";
            }
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = (string) value;

            return EIS5ValueConverter.ConvertBack(
                int.Parse(text.Replace(CelsiusDegreeCharacter, string.Empty)),
                targetType, parameter, culture);
        }

        #endregion
    }
}
