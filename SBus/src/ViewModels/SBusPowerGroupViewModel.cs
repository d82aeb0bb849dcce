using System;
using System.Collections.Generic;
using lanleLor.Base.ViewModels;

namespace lanleLor.SBus.ViewModels
{
    /// <summary>
    /// One group of a system component's variants, each with the current it draws; the derived
    /// groups decide how the variants are chosen and tell when the chosen consumption changes.
    /// </summary>
    public abstract class SBusPowerGroupViewModel : ViewModelBase
    {
        protected readonly List<SBusPowerConsumptionEntryViewModel> _entries = new List<SBusPowerConsumptionEntryViewModel>();

        public ICollection<SBusPowerConsumptionEntryViewModel> Entries => _entries;

        public abstract double PowerConsumption { get; }

        public event EventHandler ConsumptionChanged;

        /// <summary>
        /// Chooses the group's default variants, each time the component is picked.
        /// </summary>
        public abstract void InitSelection();

        protected void RaiseConsumptionChanged()
        {
            ConsumptionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
