/*
 * Bindable holder for a double forced value; every set raises a change notification, even when the
 * value is unchanged.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.AnalogDevice.ViewModels
{
    public class DoubleForcedValueViewModel : ViewModelBase
    {
        private double _value;

        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }
}
