/*
 * Input view model captioned with the localized temperature input text for the given index.
 */
using Extension.Hvac.Localization;

namespace Extension.Hvac.ViewModels
{
    public class TemperatureInputViewModel : InputViewModelBase
    {
        public TemperatureInputViewModel(byte index) : base(index, LocalizableStrings.Messages["TemperatureInput"].ToString())
        {
        }
    }
}
