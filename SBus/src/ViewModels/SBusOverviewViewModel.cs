/*
 * Builds the calculation overview for one bus type from four rows: power consumption, cable
 * length, voltage drop and cable type. The constructor registers the instance as the manager's
 * OverviewModel and subscribes to UpdateCalculationsEvent. Each event, or a direct
 * OnCalculationRefresh call, pulls fresh figures from the manager into the first three rows, whose
 * Value setters raise the change notices. Unload unsubscribes and unloads the rows. The same
 * figures can be written as a CSV section, and import reads past such a section.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using CsvHelper;
using lanleLor.Base.ViewModels;
using lanleLor.SBus.Event;
using lanleLor.SBus.Localization;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.SBus.ViewModels
{
    public class SBusOverviewViewModel : ViewModelBase, ICsvManager
    {
        private readonly SBusType _type;
        private readonly ISBusManager _manager;
        private readonly IEventAggregator _eventAggregator;
        private readonly SBusPowerConsumptionOverviewViewModel _powerConsumptionModelView;
        private readonly SBusCableLengthOverviewViewModel _cableLengthModelView;
        private readonly SBusVoltageDropOverviewViewModel _voltageDropModelView;
        private readonly SBusCableTypeOverviewViewModel _cableTypeModelView;

        public SBusOverviewViewModel(SBusType type, ISBusManager manager, IEventAggregator eventAggregator)
        {
            _type = type;
            _manager = manager;
            _eventAggregator = eventAggregator;
            _powerConsumptionModelView = new SBusPowerConsumptionOverviewViewModel(_type);
            _cableLengthModelView = new SBusCableLengthOverviewViewModel();
            _voltageDropModelView = new SBusVoltageDropOverviewViewModel();
            _cableTypeModelView = new SBusCableTypeOverviewViewModel();

            _manager.OverviewModel = this;
            _eventAggregator.GetEvent<UpdateCalculationsEvent>().Subscribe(OnCalculationRefresh);

            Initialize();
        }

        public override void Unload()
        {
            _eventAggregator.GetEvent<UpdateCalculationsEvent>().Unsubscribe(OnCalculationRefresh);
            foreach (var r in Components)
            {
                r.Unload();
            }
            base.Unload();
        }

        public void OnCalculationRefresh(object obj)
        {
            // The cable type row is not refreshed because its text does not depend on Value.
            _powerConsumptionModelView.Value = _manager.CalculatePowerConsumption();
            _cableLengthModelView.Value = _manager.CalculateCableLength();
            _voltageDropModelView.Value = _manager.GetHighestVoltageDrop();
        }

        private ICollection<SBusOverviewRowViewModel> _components;
        public ICollection<SBusOverviewRowViewModel> Components
        {
            get => _components;
            private set
            {
                if (_components == value)
                {
                    return;
                }

                _components = value;
                OnPropertyChanged();
            }
        }

        public SBusType Type => _type;

        public string Header => _type == SBusType.SBus1 ? LocalizableStrings.Localized("SBus1OverviewHeader") : LocalizableStrings.Localized("SBus3OverviewHeader");

        private void Initialize()
        {
            // The same four row instances stay in this collection for the object's lifetime and
            // are updated in place; Components is assigned only here.
            Components = new ObservableCollection<SBusOverviewRowViewModel>
            {
                _powerConsumptionModelView,
                _cableLengthModelView,
                _voltageDropModelView,
                _cableTypeModelView
            };
        }

        private double GetPowerConsumptionLimit()
        {
            // Same choice as the power consumption row's caption: any type other than SBus1 uses
            // the SBus3 limit.
            return _type == SBusType.SBus1 ? ConditionConsts.SBus1PowerConsumptionLimit : ConditionConsts.SBus3PowerConsumptionLimit;
        }

        public void ExportToCsv(StreamWriter streamWriter)
        {
            // Writes a semicolon-delimited section: a title record, an empty record, three label
            // and value records, then an empty record. Power consumption and voltage drop are
            // rounded to two decimals; cable length is written unrounded.
            var writer = new CsvWriter(streamWriter) { Configuration = { Delimiter = ";" } };
            writer.WriteField($"{LocalizableStrings.Localized("CalculationOverview")} {Header}");
            writer.NextRecord();
            writer.NextRecord();
            writer.WriteField(string.Format(LocalizableStrings.Localized("PowerConsumptionOverview"), GetPowerConsumptionLimit()));
            writer.WriteField(Math.Round(_powerConsumptionModelView.Value, 2));
            writer.NextRecord();
            writer.WriteField(string.Format(LocalizableStrings.Localized("CableLengthOverview"), ConditionConsts.SBusCableLengthLimit));
            writer.WriteField(_cableLengthModelView.Value);
            writer.NextRecord();
            writer.WriteField(LocalizableStrings.Localized("VoltageDropOverview"));
            writer.WriteField(Math.Round(_voltageDropModelView.Value, 2));
            writer.NextRecord();
            writer.NextRecord();
        }

        public void ImportFromCsv(StreamReader streamReader)
        {
            // Reads and discards lines until the stream ends or five lines are read: lineCount
            // reaches 4 after the fourth line, and the fifth ReadLine then leaves the loop. No
            // values are parsed.
            var lineCount = 0;
            while (true)
            {
                var line = streamReader.ReadLine();
                if (line == null)
                {
                    break;
                }

                if (lineCount == 4)
                {
                    break;
                }

                lineCount += 1;
            }
        }
    }
}
