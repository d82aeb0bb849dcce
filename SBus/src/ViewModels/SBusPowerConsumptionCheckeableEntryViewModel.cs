/*
 * Holds a checkbox variant's checked state and reports each real change twice, first to bindings
 * and then through CheckedChanged. The checkbox group's EntryOnCheckedChanged handles that event
 * to keep the zero-consumption variant exclusive.
 */
using System;

namespace lanleLor.SBus.ViewModels
{
    /// <summary>
    /// A variant that is chosen with a checkbox; CheckedChanged tells its group.
    /// </summary>
    public class SBusPowerConsumptionCheckeableEntryViewModel : SBusPowerConsumptionEntryViewModel
    {
        private bool _isChecked;

        public SBusPowerConsumptionCheckeableEntryViewModel(string name, double powerConsumption)
            : base(name, powerConsumption)
        {
        }

        public event EventHandler CheckedChanged;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // An unchanged value returns here, so neither notification fires and
                // CheckedChanged means a real flip.
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;
                OnPropertyChanged("IsChecked");
                // Raised after the property notification, so a handler such as the group's
                // EntryOnCheckedChanged already reads the new IsChecked.
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
