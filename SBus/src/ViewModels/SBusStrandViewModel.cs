/*
 * Keeps one strand's table of component rows in step with the manager's shared component list, and
 * recomputes row numbers, starting powers, voltage drops and voltages whenever that list changes.
 * Every strand listens to that list, including the placeholder numbered 0. Only the strand
 * currently selected in the strands view model turns added components into rows, so a strand must
 * be selected before components meant for it are added. Each change ends in UpdateCalculations,
 * whose passes must run in order. The strand also writes its rows as a semicolon-separated CSV
 * block and reads such a block back, rebuilding parent links from the number column.
 */
namespace lanleLor.SBus.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Windows;

    using Base.Events;
    using Base.Interfaces;
    using Base.ViewModels;

    using CsvHelper;
    using CsvHelper.Configuration;

    using Localization;

    using Microsoft.Practices.Prism.Events;

    using Model;

    using SBus.Converters;
    using SBus.Event;

    public partial class SBusStrandViewModel : ViewModelBase, ICsvManager
    {
        private readonly ISBusManager _manager;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IEventAggregator _eventAggregator;
        private readonly SBusStrandAddHeaderViewModel _addHeader;
        private readonly SBusStrandHeaderViewModel _strandHeader;
        /// <summary>
        /// Rows in display order. Children must follow their parent directly, because numbering
        /// restarts its child count at each top-level row and the power and drop passes rely on
        /// those numbers.
        /// </summary>
        private ObservableCollection<SBusStrandRowViewModel> _componentsRows;
        private int _number;

        public ObservableCollection<SBusStrandRowViewModel> ComponentsRows
        {
            get
            {
                return this._componentsRows;
            }
            set
            {
                if (Equals(this._componentsRows, value))
                {
                    return;
                }

                this._componentsRows = value;
                OnPropertyChanged(nameof(this.ComponentsRows));
            }
        }

        /// <summary>
        /// Number 0 marks the add-strand placeholder, which gets the fixed "+ add" header.
        /// </summary>
        public SBusStrandHeaderViewModel HeaderViewModel => this.Number > 0 ? this._strandHeader : (SBusStrandHeaderViewModel) this._addHeader;

        public ISBusManager Manager => this._manager;

        /// <summary>
        /// The placeholder is hidden once no more strands may be added; real strands are always
        /// visible.
        /// </summary>
        public Visibility IsVisible => this.Number == 0 ? this._manager.StrandsViewModel.CanAddStrands ? Visibility.Visible : Visibility.Collapsed : Visibility.Visible;

        public int Number
        {
            get
            {
                return this._number;
            }

            internal set
            {
                if (this._number == value)
                {
                    return;
                }

                // The strands view model renumbers strands after any add or remove, so the header
                // choice and the placeholder's visibility are announced here too.
                this._number = value;
                OnPropertyChanged(nameof(this.HeaderViewModel));
                OnPropertyChanged(nameof(this.IsVisible));
                OnPropertyChanged(nameof(this.Number));
            }
        }

        internal void RemoveSystemComponent(SBusStrandRowViewModel row)
        {
            var text = LocalizableStrings.Localized("RemoveComponentCaption");
            if (this._messageBoxService.Show(text, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // The row is removed first. If the manager's removal comes back through
                // Components_CollectionChanged, the lookup there finds no row and skips it.
                this.ComponentsRows.Remove(row);
                this._manager.RemoveComponent(row.Component);
            }
        }

        internal void EditSystemComponent(SBusStrandRowViewModel row)
        {
            // The dialog is published through the busy-indicator event with the existing component
            // to edit and no parent.
            var vm = new SBusNewComponentViewModel(this._eventAggregator, this._manager, row.Component, null);
            this._eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(vm);
        }

        internal void AddChildSystemComponent(SBusStrandRowViewModel row)
        {
            this._eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(new SBusNewComponentViewModel(this._eventAggregator, this._manager, null, row.Component));
        }

        internal void CopySystemComponent(SBusStrandRowViewModel row)
        {
            var addingComponent = row.Component.Clone() as SBusComponent;
            var index = ComponentsRows.IndexOf(row);
            // If the manager inserts the copy at this index, the change handler places its new row
            // there, ahead of the original.
            this._manager.AddComponent(addingComponent, index);
        }

        public SBusStrandViewModel(IMessageBoxService messageBoxService, ISBusManager manager, IEventAggregator eventAggregator, int number)
        {
            this._messageBoxService = messageBoxService;
            this._manager = manager;
            this._eventAggregator = eventAggregator;
            this.Number = number;

            this._addHeader = new SBusStrandAddHeaderViewModel(this, manager);
            this._strandHeader = new SBusStrandHeaderViewModel(this, manager);

            this.ComponentsRows = new ObservableCollection<SBusStrandRowViewModel>();

            // Each strand hears every change to the shared list; Unload detaches this handler.
            manager.Components.CollectionChanged += Components_CollectionChanged;
        }

        public void RemoveSelf()
        {
            var text = LocalizableStrings.Localized("RemoveStrandCaption");
            if (this._messageBoxService.Show(text, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                this._manager.RemoveStrand(this);
            }
        }

        public override void Unload()
        {
            // Each row's component goes to the manager for removal before the rows are cleared, so
            // unloading a strand also drops its components.
            foreach (var row in ComponentsRows)
            {
                this._manager.RemoveComponent(row.Component);
            }

            ComponentsRows.Clear();

            this._manager.Components.CollectionChanged -= Components_CollectionChanged;

            base.Unload();
        }

        public void UpdateCalculations()
        {
            var canAddComponent = this._manager.StrandsViewModel.CanAddMoreComponents;

            // RefreshNumbers must run first, because the next two passes order the rows by
            // NumberOfRow.
            RefreshNumbers();
            CalculatePowersAtBeginning();
            UpdateVoltageDrops();
            CalculateVoltages();

            foreach (var row in ComponentsRows)
            {
                row.CanAddMoreComponents = canAddComponent;
                // Announces all properties, because drops and voltages were written to the
                // components directly, bypassing the row's own notifications.
                row.RefreshAllProperties();
            }

            this._eventAggregator.GetEvent<UpdateCalculationsEvent>().Publish(null);
        }

        private void Components_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the selected strand reacts, so components added while a strand is selected land
            // in that strand.
            if (this != this._manager.StrandsViewModel.SelectedStrand)
            {
                return;
            }

            if (e.NewItems != null)
            {
                var rows = e.NewItems.Cast<SBusComponent>().Select(elem => new SBusStrandRowViewModel(elem, this));
                foreach (var strandRowViewModel in rows)
                {
                    if (ComponentsRows.Count == 0)
                    {
                        ComponentsRows.Add(strandRowViewModel);
                    }
                    else if (ComponentsRows.Count >= e.NewStartingIndex)
                    {
                        ComponentsRows.Insert(e.NewStartingIndex, strandRowViewModel);
                    }
                }
            }

            if (e.OldItems != null)
            {
                // Only removed components tagged with this strand's number are looked up, and they
                // are matched by reference.
                foreach (var component in e.OldItems.Cast<SBusComponent>().Where(c => c.StrandNumber == this.Number))
                {
                    var componentRow = ComponentsRows.FirstOrDefault(el => ReferenceEquals(el.Component, component));
                    if (componentRow != null)
                    {
                        ComponentsRows.Remove(componentRow);
                    }
                }
            }

            // Recalculation runs even when no row here changed, for example after a Reset from
            // clearing the list, which carries neither new nor old items.
            UpdateCalculations();
        }

        /// <summary>
        /// Numbers top-level rows 1, 2, 3, and gives each child that follows its parent's number
        /// plus one step per child. Example: a parent 1 with three children gives 1.1, 1.2 and 1.3;
        /// with twelve children the step is 0.01, giving 1.01 to 1.12.
        /// </summary>
        private void RefreshNumbers()
        {
            var currentNumberIndex = 0;
            double currentDecimalNumberIndex = 0;
            var decimalStep = 0.1;
            foreach (var sBusStrandRowViewModel in ComponentsRows)
            {
                if (sBusStrandRowViewModel.Component.Parent != null)
                {
                    // The child's position under its parent; it resets at each top-level row.
                    currentDecimalNumberIndex += 1;
                }
                else
                {
                    currentDecimalNumberIndex = 0;
                    currentNumberIndex += 1;
                    // One decimal place per digit of the children count (steps of 0.01 for ten to
                    // 99 children), so no child reaches the next whole number.
                    var childrenCount = ComponentsRows.Count(row => ReferenceEquals(row.Component.Parent, sBusStrandRowViewModel.Component));
                    decimalStep = 1 / System.Math.Pow(10, childrenCount.ToString().Length);
                }

                sBusStrandRowViewModel.NumberOfRow = currentNumberIndex + decimalStep * currentDecimalNumberIndex;
            }
        }

        /// <summary>
        /// Gives each row the power drawn from it onward. The first pass, from the highest number
        /// down, gives every row the sum of its own consumption and that of all higher-numbered
        /// rows. The second pass subtracts, from each child, the running sum of the next top-level
        /// row after it, or nothing for the last group. Example, with IsInteger true for whole
        /// numbers: 1 (10), 1.1 (2), 1.2 (3), 2 (5) first become 20, 10, 8 and 5; the children then
        /// lose 5, ending at 5 and 3.
        /// </summary>
        private void CalculatePowersAtBeginning()
        {
            if (ComponentsRows.Count <= 0)
            {
                return;
            }

            var currentSum = 0.0;
            foreach (var el in ComponentsRows.OrderByDescending(el => el.NumberOfRow))
            {
                currentSum += el.Component.PowerConsumption;
                el.BeginingPowerConsumption = currentSum;
            }

            {
                var groupSum = 0.0;
                foreach (var el in ComponentsRows.OrderByDescending(el => el.NumberOfRow))
                {
                    if (IsInteger(el))
                    {
                        groupSum = el.BeginingPowerConsumption;
                    }
                    else
                    {
                        el.BeginingPowerConsumption -= groupSum;
                    }
                }
            }
        }

        private void CalculateVoltages()
        {
            if (ComponentsRows.Count <= 0)
            {
                return;
            }

            // Every row's voltage is computed against the strand's first row.
            var firstStrandComponent = ComponentsRows.First().Component;
            foreach (var row in ComponentsRows)
            {
                row.Component.VoltageOnComponent = SBusVoltageCalculator.GetVoltageOnComponent(row.Component, this._manager.StrandsViewModel.Type, firstStrandComponent);
            }
        }

        /// <summary>
        /// Each component first gets its own drop, then drops accumulate in number order. A
        /// top-level row adds the total of the previous top-level row, and a child adds the total
        /// of the row just before it, which is its parent or previous sibling. Example, with
        /// IsInteger true for whole numbers: own drops 1 (0.2), 1.1 (0.1), 1.2 (0.1), 2 (0.3) give
        /// 0.2, 0.3, 0.4 and 0.5.
        /// </summary>
        private void UpdateVoltageDrops()
        {
            if (ComponentsRows.Count <= 0)
            {
                return;
            }

            foreach (var row in ComponentsRows)
            {
                row.Component.VoltageDrop = SBusVoltageCalculator.GetVoltageDrop(row.Component);
            }

            var currentVoltage = 0.0;
            var groupVoltage = 0.0;

            foreach (var el in ComponentsRows.OrderBy(el => el.NumberOfRow))
            {
                if (!IsInteger(el))
                {
                    el.Component.VoltageDrop += currentVoltage;
                }
                else
                {
                    el.Component.VoltageDrop += groupVoltage;
                }

                currentVoltage = el.Component.VoltageDrop;
                if (IsInteger(el))
                {
                    groupVoltage = el.Component.VoltageDrop;
                }
            }
        }

        public void ExportToCsv(StreamWriter streamWriter)
        {
            // Semicolon-delimited, matching the split in ImportFromCsv.
            var csvFileWriter = new CsvWriter(streamWriter) { Configuration = { Delimiter = ";" } };

            csvFileWriter.Configuration.RegisterClassMap<SBusStrandRowMappingMap>();

            // The strand's title line; on import the strands view model finds each block by its
            // "N. " start.
            csvFileWriter.WriteField($"{Number}. {LocalizableStrings.Localized("Strand")}");
            csvFileWriter.NextRecord();
            csvFileWriter.WriteRecords(ComponentsRows);
            // Ends the block with an empty line, which stops ImportFromCsv for this strand.
            csvFileWriter.NextRecord();
        }

        public void ImportFromCsv(StreamReader streamReader)
        {
            // Skips the column header line; the reader is expected to sit just after the strand's
            // title line.
            streamReader.ReadLine();

            string line;
            SBusComponent lastParent = null;
            while ((line = streamReader.ReadLine()) != null)
            {
                if (line == "")
                {
                    // A blank line ends this strand's block, leaving the reader for the caller to
                    // scan for the next title.
                    break;
                }

                var values = line.Split(';');
                // Columns are read by position, as SBusStrandRowMappingMap writes them; the
                // localized header names are not checked.
                var name = values[2];
                var cableLength = ParseCsvNumber(values[1]);
                var powerConsumption = ParseCsvNumber(values[3]);
                var beginingPowerConsumption = ParseCsvNumber(values[4]);
                var voltageDrop = ParseCsvNumber(values[5]);
                var voltageOnComponent = ParseCsvNumber(values[6]);
                var component = new SBusComponent(name, cableLength, powerConsumption, beginingPowerConsumption, voltageDrop, voltageOnComponent);
                // The number column decides nesting: a whole number starts a new parent, and
                // anything else becomes a child of the last parent read.
                UpdateComponentParent(ref lastParent, component, values[0]);
                // Goes through the manager; the caller selects this strand first, so the change
                // handler turns each component into a row here.
                this._manager.AddComponent(component, -1);
            }
        }

        /// <summary>
        /// The export writes the rounded values with a decimal comma (RoundCsvConverter), so a
        /// comma and a point both mark the decimals here.
        /// </summary>
        private static double ParseCsvNumber(string text)
        {
            return double.Parse(text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
        }

        private void UpdateComponentParent(ref SBusComponent lastParent, SBusComponent component, string number)
        {
            // Example: "2" parses, so this component becomes the parent for the rows that follow,
            // while "2.1" fails and takes the last parent. A child read before any parent gets a
            // null parent.
            if (int.TryParse(number, out int _))
            {
                lastParent = component;
                return;
            }
            
            component.Parent = lastParent;
        }

        /// <summary>
        /// Column indices here must match the positions ImportFromCsv reads; the headers come from
        /// localized strings.
        /// </summary>
        internal sealed class SBusStrandRowMappingMap : ClassMap<SBusStrandRowViewModel>
        {
            public SBusStrandRowMappingMap()
            {
                Map(m => m.NumberOfRow).TypeConverter<CommaToSplitterCsvConverter>().Name(LocalizableStrings.Localized("NumberShortcut")).Index(0);
                Map(m => m.CableLength).Name(LocalizableStrings.Localized("CableLengthWithUnits")).Index(1);
                Map(m => m.Name).Name(LocalizableStrings.Localized("SystemComponent")).Index(2);
                Map(m => m.PowerConsumption).TypeConverter<RoundCsvConverter>().Name(LocalizableStrings.Localized("PowerConsumptionWithUnits")).Index(3);
                Map(m => m.BeginingPowerConsumption).TypeConverter<RoundCsvConverter>().Name(LocalizableStrings.Localized("PowerBeginningConsumptionWithUnits")).Index(4);
                Map(m => m.VoltageDrop).TypeConverter<RoundCsvConverter>().Name(LocalizableStrings.Localized("VoltageDropWithUnits")).Index(5);
                Map(m => m.VoltageOnComponent).TypeConverter<RoundCsvConverter>().Name(LocalizableStrings.Localized("VoltageOnComponentsWithUnits")).Index(6);
            }
        }
    }
}
