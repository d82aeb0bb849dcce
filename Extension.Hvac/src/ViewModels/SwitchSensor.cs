/*
 * Input view model captioned with the localized switch sensor text for the given index.
 */
using Extension.Hvac.Localization;

namespace Extension.Hvac.ViewModels
{
    public class SwitchSensor : InputViewModelBase
    {
        public SwitchSensor(byte index) : base(index, LocalizableStrings.Messages["SwitchSensor"].ToString())
        {

        }
    }
}
