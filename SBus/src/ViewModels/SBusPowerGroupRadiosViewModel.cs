/*
 * Power group where at most one entry is selected; its consumption is the selected entry's
 * consumption, or 0 when nothing is selected.
 */
using System.Linq;

namespace lanleLor.SBus.ViewModels
{
    public class SBusPowerGroupRadiosViewModel : SBusPowerGroupViewModel
    {
        private SBusPowerConsumptionEntryViewModel _selectedItem;
        public SBusPowerConsumptionEntryViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem == value)
                {
                    return;
                }

                _selectedItem = value;

                OnPropertyChanged("PowerConsumption");
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged(() => SelectedItem);
                OnPropertyChanged(() => PowerConsumption);

                // Signals the change beyond property notices; SBusSystemComponentGroupViewModel
                // listens to ConsumptionChanged to refresh its summed PowerConsumption.
                RaiseConsumptionChanged();
            }
        }

        /// <summary>
        /// Picks the first entry, or null when there are none, which makes PowerConsumption 0.
        /// </summary>
        public override void InitSelection() => SelectedItem = _entries.FirstOrDefault();

        public override double PowerConsumption
        {
            get
            {
                if (_selectedItem == null)
                {
                    return 0;
                }
                return _selectedItem.Consumption;
            }
        }
    }
}
