/*
 * Turns stored travel times into the whole numbers the view shows by dividing by 10 and adding a
 * correction from GetFixValue. The single-value Convert always adds the correction, while the
 * multi-binding form adds it only when the source flag is 0. The single-value ConvertBack only
 * multiplies by 10; the multi-binding form also removes the correction.
 */
namespace lanleLor.Lanvaza.ValueConverters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using Base;
    using Extensibility;

    public sealed class TotalTravelTimeConverter : IValueConverter, IMultiValueConverter
    {
        private readonly CommonData _commonData;
        private readonly DataExtension _dataExtension;
        private const int ScallingFactor = 10;

        /// <summary>
        /// With no data objects, GetFixValue returns 0, so this instance only scales by 10.
        /// </summary>
        public TotalTravelTimeConverter()
        {
        }

        public TotalTravelTimeConverter(DataExtension dataExtension, CommonData commonData)
        {
            this._dataExtension = dataExtension;
            this._commonData = commonData;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // Example: a stored 455 becomes 45.5, a correction of 2 makes 47.5, and the int cast
            // truncates that to 47.
            return value is int
                ? (int)((int)value / (double)ScallingFactor + GetFixValue(_dataExtension, _commonData))
                : (int)((double)value / (double)ScallingFactor + GetFixValue(_dataExtension, _commonData));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value * ScallingFactor;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[1] is the source flag; values[2] is required but never read.
            if (values == null || values.Length != 3)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!(values[1] is int))
            {
                return DependencyProperty.UnsetValue;
            }

            var source = (int)values[1];

            if (values[0] is int)
            {
                var rValue = (int)values[0] / (double)ScallingFactor;
                if (source == 0)
                {
                    return (int)(rValue + GetFixValue(_dataExtension, _commonData));
                }

                return (int)rValue;
            }

            // A value that is neither an int nor unset is cast to double and gets the correction
            // only when the source flag is 0, as an int does.
            if (values[0] == DependencyProperty.UnsetValue)
            {
                return values[0];
            }

            return (int)((double)values[0] / (double)ScallingFactor + (source == 0 ? GetFixValue(_dataExtension, _commonData) : 0));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The second element sends 0 back to the source binding.
            return new object[] { ((double)value - GetFixValue(_dataExtension, _commonData)) * ScallingFactor, 0 };
        }

        private static int GetFixValue(DataExtension dataExtension, CommonData commonData)
        {
            if (dataExtension == null || commonData == null)
            {
                return 0;
            }

            string version = ExtensionBase.GetApplicationVersion(commonData.Read.ApplicationVersion);
            var dictionary = (IDictionary<string, object>)dataExtension.Data.Read;

            // The correction applies only for application version "1.0" when the data holds a
            // SlatTurnTime entry.
            if (version == "1.0" && dictionary.ContainsKey("SlatTurnTime"))
            {
                // If SlatTurnTime is an int, the division is integer: 1500 gives 2*1500/1000 = 3.
                return 2 * dataExtension.Data.Read.SlatTurnTime / 1000;
            }

            return 0;
        }
    }
}
