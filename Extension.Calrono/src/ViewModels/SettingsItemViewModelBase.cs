/*
 * Holds one displayed setting as an untyped value. Every assignment raises PropertyChanged, even
 * when the value is the same.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Calrono.ViewModels
{
    public class SettingsItemViewModelBase : ViewModelBase
    {
        private object _value;

        public object Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }
}
