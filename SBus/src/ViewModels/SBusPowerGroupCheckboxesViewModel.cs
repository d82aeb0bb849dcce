/*
 * Power group that lets several entries be checked at once; its consumption is the sum of the
 * checked entries. InitSelection rebuilds checkable copies of the base entries, hooks each to
 * EntryOnCheckedChanged and checks the zero-consumption entry, and Unload unhooks them again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using lanleLor.Utils;

namespace lanleLor.SBus.ViewModels
{
    public partial class SBusPowerGroupCheckboxesViewModel : SBusPowerGroupViewModel
    {
        private ICollection<SBusPowerConsumptionCheckeableEntryViewModel> _entriesCheckeable;
        public ICollection<SBusPowerConsumptionCheckeableEntryViewModel> EntriesCheckeable => _entriesCheckeable;

        public Collection<SBusPowerConsumptionEntryViewModel> SelectedItems
        {
            get
            {
                // Built fresh on every read, so PowerConsumption and ZeroConsumptionSelected
                // follow the current check states; adding to the returned collection changes
                // nothing.
                var result = new Collection<SBusPowerConsumptionEntryViewModel>();

                foreach (var el in EntriesCheckeable.Where(el => el.IsChecked))
                {
                    result.Add(el);
                }

                return result;
            }
        }

        public override double PowerConsumption => SelectedItems.Sum(s => s.Consumption);

        /// <summary>
        /// Each other entry is unchecked with the handler detached, so these unchecks do not run
        /// EntryOnCheckedChanged again; the handler is reattached right after.
        /// </summary>
        private void UncheckAllBut(SBusPowerConsumptionCheckeableEntryViewModel item)
        {
            foreach (var e in EntriesCheckeable.Where(e => e != item))
            {
                e.CheckedChanged -= this.EntryOnCheckedChanged;
                e.IsChecked = false;
                e.CheckedChanged += this.EntryOnCheckedChanged;
            }
        }

        /// <summary>
        /// Sets IsEnabled on every entry except the zero-consumption one, whose state is left as it
        /// is.
        /// </summary>
        private void EnableNonZeroItems(bool isEnabled)
        {
            foreach (var e in EntriesCheckeable.Where(e => e != ZeroItem))
            {
                e.IsEnabled = isEnabled;
            }
        }

        private bool ZeroConsumptionSelected
        {
            get
            {
                return SelectedItems.Any(a => a.Consumption == 0.0);
            }
        }

        /// <summary>
        /// First entry whose consumption is exactly 0, or null when there is none.
        /// </summary>
        private SBusPowerConsumptionCheckeableEntryViewModel ZeroItem => EntriesCheckeable.FirstOrDefault(e => e.Consumption == 0);

        public override void InitSelection()
        {
            // Each call replaces the whole set of checkable entries, so earlier checks are dropped
            // and selection starts over.
            _entriesCheckeable = new Collection<SBusPowerConsumptionCheckeableEntryViewModel>();
            foreach (var e in _entries)
            {
                var item = new SBusPowerConsumptionCheckeableEntryViewModel(e.Caption, e.Consumption);
                item.IsEnabled = true;
                item.CheckedChanged += this.EntryOnCheckedChanged;
                _entriesCheckeable.Add(item);
            }
            // Checking the zero-consumption entry makes the group start at 0 consumption.
            ZeroItem.IsChecked = true;
            this.OnPropertyChanged(() => SelectedItems);
        }

        public override void Unload()
        {
            foreach (var e in EntriesCheckeable)
            {
                e.CheckedChanged -= this.EntryOnCheckedChanged;
            }
            base.Unload();
        }
    }
}
