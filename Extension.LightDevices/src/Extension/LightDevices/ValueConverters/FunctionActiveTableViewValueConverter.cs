/*
 * Decides for each list cell whether to show its value or a localized "not applicable" text. It
 * compares the function the device currently reports with the function that row stands for. The
 * converter parameter carries both the row's name and the device data, so each binding must pass a
 * ListViewDefinitionValueConverterParameter whose name is one of the four tokens mapped below.
 * ConvertBack hands the value back unchanged.
 */
namespace Extension.LightDevices.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Collections.Generic;

    using Extension.DALI.Localization;
    
    using lanleLor.Base.Interfaces;

    public sealed class FunctionActiveTableViewValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // the parameter holds the list item's parameter name and the data it belongs to
            var listItem = (ListViewDefinitionValueConverterParameter)parameter;

            // define static tokens
            const string DimmerFunction = "JustDimmer";
            const string ControlFunction = "LightControl";
            const string SlaveFunction = "SlaveControl";
            const string StairFunction = "StairControl";

            // correlate list item to current function
            int currentFunction = listItem.Data.Read.CurrentFunction;
            // Maps row names to function numbers 0–3, and a name missing from the map makes the
            // indexer throw KeyNotFoundException. Example: with current function 2, the
            // "SlaveControl" row shows its value and the "StairControl" row (3) shows the N/A
            // text.
            var listFunction = new Dictionary<string, int>
                                   {
                                       { DimmerFunction, 0 },
                                       { ControlFunction, 1 },
                                       { SlaveFunction, 2 },
                                       { StairFunction, 3 }
                                   };
            // show the item value if it matches the current function
            // otherwise show N/A
            int expectedFunction = listFunction[listItem.ParameterName];
            if (currentFunction == expectedFunction)
            {
                return value;
            }

            return LocalizableStrings.Messages["NotApplicable"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Carries a row's name token and the device data into the converter as its parameter.
    /// </summary>
    public class ListViewDefinitionValueConverterParameter
    {
        public string ParameterName { get; set; }

        public IData Data { get; set; }
    }
}
