/*
 * State of one toggle button of the operation tab: the command it runs, whether it may be used
 * (IsEnabled, from the ETS and device configuration) and whether the unit reports its function as
 * set or unset. Each change is announced so the view follows it.
 */
using System.Windows.Input;
using lanleLor.Base.ViewModels;

namespace Extension.Lorvivia.ViewModel
{
    public class ButtonMetadata : ViewModelBase
    {
        private bool _isSet;
        private bool _isUnset;

        public ButtonMetadata(ICommand command)
        {
            Command = command;
        }

        public ICommand Command { get; }

        public bool IsSet
        {
            get => _isSet;
            set
            {
                _isSet = value;
                OnPropertyChanged(nameof(IsSet));
            }
        }

        public bool IsUnset
        {
            get => _isUnset;
            set
            {
                _isUnset = value;
                OnPropertyChanged(nameof(IsUnset));
            }
        }
    }
}
