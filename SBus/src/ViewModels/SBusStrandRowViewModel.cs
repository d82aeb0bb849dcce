/*
 * Wraps one component of a strand as a table row. Most values are read straight from the
 * component, while edits to cable length and starting power are written back into it. Editing
 * cable length makes the owning strand recompute numbers, powers and voltages for all its rows,
 * then set CanAddMoreComponents and refresh every property of each row. Row commands such as
 * remove, edit, copy and add child are passed to the owning strand.
 */
namespace lanleLor.SBus.ViewModels
{
    using System.Globalization;
    using System.Windows;

    using lanleLor.Base.ViewModels;

    using Model;

    public class SBusStrandRowViewModel : ViewModelBase
    {
        private SBusComponent _component;

        private bool _canAddMoreComponents = true;

        private SBusStrandViewModel _strandViewModel;

        /// <summary>
        /// Set by the strand's numbering pass: whole numbers for top-level rows, fractions such as
        /// 1.1 or 1.01 for children.
        /// </summary>
        private double _numberOfRow;

        public SBusComponent Component
        {
            get
            {
                return this._component;
            }

            private set
            {
                if (Equals(this._component, value))
                {
                    return;
                }

                // Every computed property reads from the component, so replacing it announces all
                // of them.
                this._component = value;
                OnPropertyChanged(nameof(this.Name));
                OnPropertyChanged(nameof(this.NameDisplayed));
                OnPropertyChanged(nameof(this.VoltageDrop));
                OnPropertyChanged(nameof(this.PowerConsumption));
                OnPropertyChanged(nameof(this.VoltageOnComponent));
                OnPropertyChanged(nameof(this.CableLength));
                OnPropertyChanged(nameof(this.CanAddMoreComponents));
                OnPropertyChanged(nameof(this.NumberOfRowDisplayed));
                OnPropertyChanged(nameof(this.BeginingPowerConsumption));
                OnPropertyChanged(nameof(this.IsVoltageCorrect));
                OnPropertyChanged(nameof(this.IsVoltageOnComponentCorrect));
                OnPropertyChanged(nameof(this.Component));
            }
        }

        public string Name => this.Component.Name;

        public double VoltageDrop => this.Component.VoltageDrop;

        public double PowerConsumption => this.Component.PowerConsumption;

        public double VoltageOnComponent => this.Component.VoltageOnComponent;

        public double CableLength
        {
            get
            {
                return this.Component.CableLength;
            }

            set
            {
                if (this.CableLength == value)
                {
                    return;
                }

                this.Component.CableLength = value;
                // Recalculates the whole strand, which rewrites values on every row, not only this
                // one.
                this.StrandViewModel.UpdateCalculations();
                OnPropertyChanged(nameof(this.CableLength));
            }
        }

        /// <summary>
        /// Child rows are indented by five spaces so they appear nested under their parent.
        /// </summary>
        public string NameDisplayed => this.Component.Parent == null ? Name : "     " + Name;

        public bool CanAddMoreComponents
        {
            get
            {
                // Child rows always allow adding. The stored flag only limits top-level rows, just
                // as the strands view model counts only top-level components.
                return this._canAddMoreComponents || this.Component.Parent != null;
            }

            set
            {
                if (this._canAddMoreComponents == value)
                {
                    return;
                }

                this._canAddMoreComponents = value;
                OnPropertyChanged(nameof(this.CanAddMoreComponents));
            }
        }

        /// <summary>
        /// Example: a top-level row numbered 2 shows "2", and a child numbered 2.1 shows "
        /// 2.1", formatted with the invariant culture so the decimal mark is a point.
        /// </summary>
        public string NumberOfRowDisplayed
            => this.Component.Parent == null
                   ? this.NumberOfRow.ToString()
                   : "     " + this.NumberOfRow.ToString(CultureInfo.InvariantCulture).Replace(",", ".");

        public SBusStrandViewModel StrandViewModel
        {
            get
            {
                return this._strandViewModel;
            }

            set
            {
                if (Equals(this._strandViewModel, value))
                {
                    return;
                }

                this._strandViewModel = value;
                OnPropertyChanged(nameof(this.CanAddChildsVisibility));
                OnPropertyChanged(nameof(this.StrandViewModel));
            }
        }

        public double NumberOfRow
        {
            get
            {
                return this._numberOfRow;
            }

            set
            {
                if (this._numberOfRow == value)
                {
                    return;
                }

                this._numberOfRow = value;
                OnPropertyChanged(nameof(this.NumberOfRowDisplayed));
                OnPropertyChanged(nameof(this.NumberOfRow));
                OnPropertyChanged(nameof(Component));
            }
        }

        internal SBusStrandRowViewModel(SBusComponent component, SBusStrandViewModel parentStrand)
        {
            Component = component;
            StrandViewModel = parentStrand;
        }

        /// <summary>
        /// Adding children is offered only for the SBus1 type. This reads through the strand's
        /// manager, so StrandViewModel must be set first.
        /// </summary>
        public System.Windows.Visibility CanAddChildsVisibility => StrandViewModel.Manager.StrandsViewModel.Type == SBusType.SBus1 ? Visibility.Visible : Visibility.Collapsed;

        public double BeginingPowerConsumption
        {
            get
            {
                return Component.BeginingPowerConsumption;
            }

            set
            {
                if (BeginingPowerConsumption == value)
                {
                    return;
                }

                // Writes into the component; the strand's CalculatePowersAtBeginning sets this on
                // every row during each recalculation.
                Component.BeginingPowerConsumption = value;
                OnPropertyChanged(nameof(this.BeginingPowerConsumption));
                OnPropertyChanged(nameof(Component));
            }
        }

        /// <summary>
        /// True while the voltage drop is at or below ConditionConsts.VoltageCorrectMinimum; the
        /// comparison treats that constant as an upper limit.
        /// </summary>
        public bool IsVoltageCorrect => Component.VoltageDrop <= ConditionConsts.VoltageCorrectMinimum;

        /// <summary>
        /// True while the voltage reaching the component is at least
        /// ConditionConsts.VoltageOnComponentCorrectMinimum.
        /// </summary>
        public bool IsVoltageOnComponentCorrect => Component.VoltageOnComponent >= ConditionConsts.VoltageOnComponentCorrectMinimum;

        /// <summary>
        /// Announces every value shown from the component, after the strand recalculated them.
        /// </summary>
        public void RefreshAllProperties()
        {
            OnPropertyChanged(string.Empty);
        }

        public void RemoveSelf()
        {
            // The strand asks for confirmation, then removes the row and hands its component to
            // the manager for removal.
            this.StrandViewModel.RemoveSystemComponent(this);
        }

        public void EditSelf()
        {
            this.StrandViewModel.EditSystemComponent(this);
        }

        public void CopySelf()
        {
            // The strand passes a clone of this component to the manager, together with this row's
            // index.
            this.StrandViewModel.CopySystemComponent(this);
        }

        public void AddChildToSelf()
        {
            // Opens the new-component dialog with this component as the parent of the one to
            // create.
            this.StrandViewModel.AddChildSystemComponent(this);
        }
    }
}
