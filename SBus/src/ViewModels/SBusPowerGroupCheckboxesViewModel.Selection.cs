using System;
using System.Linq;

namespace lanleLor.SBus.ViewModels
{
    public partial class SBusPowerGroupCheckboxesViewModel
    {
        /// <summary>
        /// The zero-consumption variant ("none") excludes the others: checking it unchecks them,
        /// checking another unchecks it, and it is checked again when nothing is left.
        /// </summary>
        private void EntryOnCheckedChanged(object sender, EventArgs eventArgs)
        {
            var item = (SBusPowerConsumptionCheckeableEntryViewModel)sender;
            if (item == ZeroItem && item.IsChecked)
            {
                UncheckAllBut(item);
            }
            else if (ZeroItem != null && (item.IsChecked ? ZeroItem.IsChecked : !SelectedItems.Any()))
            {
                ZeroItem.CheckedChanged -= this.EntryOnCheckedChanged;
                ZeroItem.IsChecked = !item.IsChecked;
                ZeroItem.CheckedChanged += this.EntryOnCheckedChanged;
            }

            this.OnPropertyChanged(() => SelectedItems);
            this.OnPropertyChanged(() => PowerConsumption);
            RaiseConsumptionChanged();
        }
    }
}
