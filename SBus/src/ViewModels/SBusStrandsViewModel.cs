/*
 * Owns the list of strands, the component list shared by all of them, and a placeholder strand
 * numbered 0 that stands for adding a strand. Selecting the placeholder creates and selects a real
 * strand instead, within a per-type limit, and any add or remove after construction renumbers the
 * strands from 1 and unloads removed ones. The constructor registers itself as the manager's
 * strands view model before any strand is built, because strands read the limits, type and
 * selection through the manager. Import and export walk the real strands in order, each strand
 * writing or reading its own CSV block.
 */
namespace lanleLor.SBus.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;

    using Base.Interfaces;
    using Base.ViewModels;

    using Localization;

    using Microsoft.Practices.Prism.Events;

    using Model;

    public class SBusStrandsViewModel : ViewModelBase, ICsvManager
    {
        private readonly ObservableCollection<SBusStrandViewModel> _strands = new ObservableCollection<SBusStrandViewModel>();
        private readonly ObservableCollection<SBusComponent> _components = new ObservableCollection<SBusComponent>();
        private readonly IMessageBoxService _messageBoxService;
        private readonly SBusStrandViewModel _addStrand;
        private SBusStrandViewModel _selectedStrand;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISBusManager _manager;
        private readonly SBusType _type;

        public SBusStrandsViewModel(IMessageBoxService messageBoxService, ISBusManager manager, IEventAggregator eventAggregator, SBusType type, int initialStrandsNumber = 1)
        {
            this._messageBoxService = messageBoxService;
            this._eventAggregator = eventAggregator;
            this._manager = manager;
            this._type = type;
            // Must come first, because new strands and their headers reach this instance through
            // the manager.
            this._manager.StrandsViewModel = this;
            this._addStrand = new SBusStrandViewModel(messageBoxService, _manager, this._eventAggregator, 0);
            for (var i = 0; i < initialStrandsNumber; i++)
            {
                // AddStrand caps the count, so a larger initial number yields only as many strands
                // as the type allows.
                AddStrand(new SBusStrandViewModel(messageBoxService, manager, this._eventAggregator, i + 1));
            }

            this.SelectedStrand = this._strands.FirstOrDefault();
            // Subscribed after the initial strands, which already carry numbers 1 to n, so they
            // are not renumbered.
            this._strands.CollectionChanged += StrandsOnCollectionChanged;
        }

        public bool Validate()
        {
            // Every component name must be known for this type; an empty list passes.
            return Components.All(component => SBusSystemComponentsFactory.ValidateComponentExistance(component.Name, Type));
        }

        public override void Unload()
        {
            foreach (var strand in this._strands)
            {
                strand.ComponentsRows.CollectionChanged -= ComponentsOnCollectionChanged;
                strand.Unload();
            }

            this._strands.CollectionChanged -= StrandsOnCollectionChanged;
            this._addStrand.Unload();
            base.Unload();
        }

        public void Clear()
        {
            // Clearing raises a Reset with no old items, so strands do not drop their rows from
            // it; each real strand's rows are cleared below instead.
            this.Components.Clear();
            // Strands returns a fresh list, so strands can be removed while this loop runs.
            foreach (var strand in this.Strands.Where(strand => strand.Number != 0))
            {
                strand.ComponentsRows.Clear();
                this._manager.RemoveStrand(strand);
            }
        }

        public bool AddStrand(SBusStrandViewModel strand)
        {
            // Returns false at the limit, which ImportFromCsv uses to stop reading.
            if (this.CanAddStrands)
            {
                strand.ComponentsRows.CollectionChanged += ComponentsOnCollectionChanged;
                this._strands.Add(strand);
                return true;
            }

            return false;
        }

        public void RemoveStrand(SBusStrandViewModel strand)
        {
            if (!CanRemoveStrands)
            {
                return;
            }

            // Selection moves away first; with more than one strand, another one always exists.
            SelectedStrand = _strands.First(s => s != strand);
            // Removal fires StrandsOnCollectionChanged, which unloads the strand, so its
            // components go to the manager for removal, and then renumbers the rest.
            this._strands.Remove(strand);
            strand.ComponentsRows.CollectionChanged -= ComponentsOnCollectionChanged;
            strand.ComponentsRows.Clear();
        }

        private void StrandsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (notifyCollectionChangedEventArgs.OldItems != null)
            {
                foreach (SBusStrandViewModel strandViewModel in notifyCollectionChangedEventArgs.OldItems)
                {
                    strandViewModel.Unload();
                }
            }

            OnPropertyChanged("IsVisible");
            OnPropertyChanged(nameof(this.Strands));
            OnPropertyChanged(nameof(this.CanAddMoreComponents));
            RefreshStrandNumbers();
        }

        private void ComponentsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            OnPropertyChanged(nameof(this.Strands));
            OnPropertyChanged(nameof(this.CanAddMoreComponents));
        }

        private void RefreshStrandNumbers()
        {
            // Example: removing strand 2 of 3 makes the former strand 3 number 2.
            for (var i = 0; i < this._strands.Count; i++)
            {
                this._strands[i].Number = i + 1;
            }
        }

        /// <summary>
        /// A new list on each read, with the real strands first and the placeholder last.
        /// </summary>
        public List<SBusStrandViewModel> Strands => new List<SBusStrandViewModel>(this._strands) {this._addStrand};

        public SBusType Type => this._type;

        public ObservableCollection<SBusComponent> Components => this._components;

        public SBusStrandViewModel SelectedStrand
        {
            get
            {
                return this._selectedStrand;
            }

            set
            {
                if (ReferenceEquals(this._selectedStrand, value) || value == null)
                {
                    return;
                }

                // Choosing the placeholder adds a strand numbered one past the current count and
                // selects that strand instead; at the limit nothing changes.
                if (value.Number == 0)
                {
                    if (this.CanAddStrands)
                    {
                        var newStrand = new SBusStrandViewModel(this._messageBoxService, this._manager, this._eventAggregator, this._strands.Count + 1);
                        // While AddStrand runs, SelectedStrand reads as the placeholder; the new
                        // strand is selected afterwards.
                        this._selectedStrand = value;
                        AddStrand(newStrand);
                        this._selectedStrand = newStrand;
                        OnPropertyChanged();
                        OnPropertyChanged(nameof(this.Strands));
                    }
                }
                else
                {
                    this._selectedStrand = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(this.CanAddMoreComponents));
                }
            }
        }

        public bool CanAddStrands
        {
            get
            {
                if (this._type == SBusType.SBus1)
                    return this._strands.Count < ConditionConsts.StrandsCountLimit;

                return this._strands.Count < ConditionConsts.StrandsCountSBus3Limit;
            }
        }
        
        public bool CanRemoveStrands => this._strands.Count > 1;

        public bool CanAddMoreComponents
        {
            get
            {
                // For other types only the top-level rows of the selected strand count against the
                // limit; children are not counted.
                if (this._type != SBusType.SBus1)
                    return this.SelectedStrand.ComponentsRows.Count(c => c.Component.Parent == null) < ConditionConsts.ComponentsCountBus3Limit;

                return true;
            }
        }
        

        public void ExportToCsv(StreamWriter streamWriter)
        {
            foreach (var strand in this.Strands.Where(strand => strand.Number != 0))
            {
                strand.ExportToCsv(streamWriter);
            }
        }

        public void ImportFromCsv(StreamReader streamReader)
        {
            var strandNumber = 1;
            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                // Blocks are matched in sequence: only a title starting with the next expected
                // number is taken, and other lines are skipped.
                if (line.StartsWith(strandNumber + ". "))
                {
                    // An existing strand with that number is reused, and its current rows stay.
                    var strand = this._manager.StrandsViewModel.Strands.FirstOrDefault(s => s.Number == strandNumber);
                    if (strand == null)
                    {
                        strand = new SBusStrandViewModel(this._messageBoxService, this._manager, this._eventAggregator, strandNumber);
                        if (!this._manager.StrandsViewModel.AddStrand(strand))
                        {
                            break;
                        }
                    }
                    // Selecting the strand first makes its change handler turn the imported
                    // components into its rows.
                    this._manager.StrandsViewModel.SelectedStrand = strand;
                    // Reads up to the blank line that ends the block, then the scan resumes
                    // looking for the next title.
                    strand.ImportFromCsv(streamReader);
                    strandNumber++;
                }
            }
        }
    }
}
