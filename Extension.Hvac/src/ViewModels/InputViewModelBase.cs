/*
 * Base class for the view model of one input. The caption combines the localized word for input, a
 * label derived from 'a' and the index, and the type text that each subclass passes in.
 * ValueOverwritten raises change notification when it is set.
 */
using lanleLor.GUI.Controls;
using lanleLor.Base.ViewModels;
using Extension.Hvac.Localization;
using lanleLor.Utils;

namespace Extension.Hvac.ViewModels
{
    public abstract class InputViewModelBase : ViewModelBase
    {
        private Status _valueOverwritten;
        
        public Status ValueOverwritten
        {
            get { return _valueOverwritten; }
            private set
            {
                _valueOverwritten = value;
                OnPropertyChanged(() => ValueOverwritten);
            }
        }

        protected InputViewModelBase(byte index, string renderedInputType)
        {
            Caption = $"{LocalizableStrings.Messages["Input"]} {'a'.Offset(index)}: {renderedInputType}";
        }
    }
}
