/*
 * Base for one row of the calculation overview: subclasses derive their text and pass or fail
 * state from Value, so setting Value also raises change notices for both.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.SBus.ViewModels
{
    public abstract class SBusOverviewRowViewModel : ViewModelBase
    {
        private double _value;

        public abstract string ValueDescription { get; }
        public abstract bool? IsCorrect { get; }

        public double Value
        {
            get => _value;
            set
            {
                if (_value == value)
                {
                    return;
                }

                _value = value;
                OnPropertyChanged();
                OnPropertyChanged(() => ValueDescription);
                OnPropertyChanged(() => IsCorrect);
            }
        }
    }
}
