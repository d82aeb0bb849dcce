/*
 * Abstract base for energy views holding a label, a collection view source that only subclasses
 * can set, and three display strings. Each string setter stores its value and raises
 * PropertyChanged with the property's name, even when the value is unchanged.
 */
using System.Windows.Data;
using Extension.Elvotix.Devices;

namespace Extension.Elvotix.ViewModels.Energy
{
    public abstract class EnergyViewBase : TabItemViewModel
    {
        public string EnergyItemsLabel { get; }

        /// <summary>
        /// Assigning this raises no PropertyChanged, so a binding sees only the value present when
        /// it is evaluated.
        /// </summary>
        public CollectionViewSource EnergyItemsSource { get; protected set; }

        protected EnergyViewBase(SasDevice device, string header, string energyItemsLabel) : base(header, device)
        {
            EnergyItemsLabel = energyItemsLabel;
        }

        string _totalEnergy;

        public string TotalEnergy
        {
            get { return _totalEnergy; }
            set
            {
                _totalEnergy = value;
                OnPropertyChanged("TotalEnergy");
            }
        }

        string _totalEnergyStartDate;

        public string TotalEnergyStartDate
        {
            get { return _totalEnergyStartDate; }
            set
            {
                _totalEnergyStartDate = value;
                OnPropertyChanged("TotalEnergyStartDate");
            }
        }

        string _totalTodayEnergy;

        public string TotalTodayEnergy
        {
            get { return _totalTodayEnergy; }
            set
            {
                _totalTodayEnergy = value;
                OnPropertyChanged("TotalTodayEnergy");
            }
        }
    }
}
