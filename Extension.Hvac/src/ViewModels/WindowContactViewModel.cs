/*
 * Input view model captioned with the localized window contact text for the given index.
 */
using Extension.Hvac.Localization;

namespace Extension.Hvac.ViewModels
{
    public class WindowContactViewModel : InputViewModelBase
    {
        public WindowContactViewModel(byte index) : base(index, LocalizableStrings.Messages["WindowContact"].ToString())
        {
        }
    }
}
