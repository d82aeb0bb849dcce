/*
 * Caption and power consumption pair for one selectable entry; the consumption setter is private,
 * so the figure is fixed once the constructor has set it.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.SBus.ViewModels
{
    public class SBusPowerConsumptionEntryViewModel : ViewModelBase
    {
        private double _consumption;
        public double Consumption
        {
            get => _consumption;
            private set
            {
                if (_consumption == value)
                {
                    return;
                }

                _consumption = value;
                OnPropertyChanged("Consumption");
            }
        }

        public SBusPowerConsumptionEntryViewModel(string name, double powerConsumption)
        {
            Caption = name;
            Consumption = powerConsumption;
        }
    }
}
