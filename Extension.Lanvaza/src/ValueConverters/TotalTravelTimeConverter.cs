using lanleLor.Base;
using lanleLor.Extensibility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace lanleLor.Lanvaza.ValueConverters
{
    public sealed class TotalTravelTimeConverter : IValueConverter, IMultiValueConverter
    {
        private const int ScallingFactor = 10;

        private readonly CommonData _commonData;

        private readonly DataExtension _dataExtension;

        public TotalTravelTimeConverter()
        {

        }

        public TotalTravelTimeConverter(DataExtension dataExtension, CommonData commonData)
        {
            _dataExtension = dataExtension;

            _commonData = commonData;
        }

        #region Implementation of IValueConverter

        /// <summary>
        /// Converts values.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Object"/> representing the converted value.
        /// </returns>
        /// <param name="value">The value the source binding has generated.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (value is int)
            {
                return (int)((int)value / (double)ScallingFactor + GetFixValue(_dataExtension, _commonData));
            }
            return (int)((double)value / ScallingFactor + GetFixValue(_dataExtension, _commonData));
        }

        /// <summary>
        /// Converts values.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Object"/> representing the converted value.
        /// </returns>
        /// <param name="value">The value the source binding has generated.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value * ScallingFactor;
        }

        #endregion

        #region Implementation of IMultiValueConverter

        /// <summary>
        /// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
        /// </summary>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty"/>.<see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding"/>.<see cref="F:System.Windows.Data.Binding.DoNothing"/> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> or the default value.
        /// </returns>
        /// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding"/> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the source binding has no value to provide for conversion.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null
                || values.Length != 3)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!(values[1] is int))
            {
                return DependencyProperty.UnsetValue;
            }

            var isDst = (int) values[1];

            if (values[0] is int)
            {
                var val = (int) values[0] / (double) ScallingFactor;

                if (isDst == 0)
                {
                    return (int)(val + GetFixValue(_dataExtension, _commonData));
                }
                return (int) val;
            }

            if (values[0] == DependencyProperty.UnsetValue)
            {
                return values[0];
            }

            return (int)((double)values[0] / ScallingFactor + (isDst == 0 ? GetFixValue(_dataExtension, _commonData) : 0));
        }

        /// <summary>
        /// Converts a binding target value to the source binding values.
        /// </summary>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <param name="value">The value that the binding target produces.</param><param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { ((double)value - GetFixValue(_dataExtension, _commonData)) * ScallingFactor, 0 };
        }

        #endregion

        private static int GetFixValue(DataExtension dataExtension, CommonData commonData)
        {
            if (dataExtension == null || commonData == null)
            {
                return 0;
            }

            string applicationVersion = ExtensionBase.GetApplicationVersion(commonData.Read.ApplicationVersion);

            var dataType = (IDictionary<string, object>) dataExtension.Data.Read;

            return (applicationVersion == "1.0" && dataType.ContainsKey("SlatTurnTime")
                ? 2 * dataExtension.Data.Read.SlatTurnTime / 1000
                : 0);
        }
    }
}
