namespace lanleLor.Talmevio.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Extension.DALI.Localization;
    using lanleLor.Talmevio.Devices;

    /// <summary>
    /// Shows the function code an output reports (0 dimmer only, 1 light controller, 2 slave,
    /// 3 staircase) as the function's localized name; an unknown code shows as it is.
    /// </summary>
    public sealed class FunctionValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var function = (ControlFunction)System.Convert.ToInt32(value);
            return Enum.IsDefined(typeof(ControlFunction), function)
                ? LocalizableStrings.GetText(function.ToString())
                : value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
