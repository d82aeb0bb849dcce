/*
 * View model for one valve on one or more outputs, built once from the outputs and the valve type.
 * Its caption comes from the output labels and the localized valve type. It shows the limits area
 * only for six-way analogue valves and offers an editable actuating value from 0 to 100 percent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.GUI.Views;
using lanleLor.GUI.ViewModels;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using lanleLor.Utils;
using lanleLor.Base.ViewModels;

namespace Extension.Hvac.ViewModels
{
    public class ValveViewModel : ViewModelBase
    {
        public Visibility LimitsVisibility { get; }
        public ValveType ValveType { get; }
        public HeatingOrCoolingMode HeatingOrCoolingMode { get; }
        public EditableIntOutputViewModel ActuatingValue { get; }

        public ValveViewModel(IEnumerable<byte> outputs, ValveType valveType)
        {
            // Limits start collapsed and are shown only for Analogue6Way. All properties are
            // get-only, so this choice is fixed at construction.
            LimitsVisibility = Visibility.Collapsed;

            // The write and reset callbacks are empty, so editing this value sends nothing from
            // here. The object initializer then sets the value to 0 and enables it.
            ActuatingValue = new EditableIntOutputViewModel(new EditableOutputParams<int>
            {
                RefreshType = Refreshtype.Manually,
                Range = new MinMax<int>(0, 100),
                Unit = "%",
                WriteValue = val => {},
                ResetValue = () => {}
            })
            {
                Value = 0,
                IsEnabled = true
            };

            ValveType = valveType;

            if (ValveType == ValveType.Analogue6Way)
            {
                LimitsVisibility = Visibility.Visible;
            }

            // Labels follow the same rule as for fans: one output shows its own label, several
            // show lowest..highest, and an empty outputs sequence makes Min throw.
            var outputsStr = outputs.Count() == 1 ? $"{'A'.Offset(outputs.ElementAt(0))}" : $"{'A'.Offset(outputs.Min())}..{'A'.Offset(outputs.Max())}";
            Caption = $"{LocalizableStrings.Messages["Output"]} {outputsStr}: {RenderValveType()}";
        }

        /// <summary>
        /// Unlike the fan caption, a failing string lookup here is not caught, so it aborts the
        /// constructor.
        /// </summary>
        private string RenderValveType()
        {
            switch (ValveType)
            {
                case ValveType.Analogue:
                    return LocalizableStrings.Messages["AnalogueValve"].ToString();
                case ValveType.Analogue6Way:
                    return LocalizableStrings.Messages["AnalogueValve6Way"].ToString();
                case ValveType.Thermoelectric:
                    return LocalizableStrings.Messages["ThermoelectricValve"].ToString();
                default:
                    return string.Empty;
            }
        }
    }
}
