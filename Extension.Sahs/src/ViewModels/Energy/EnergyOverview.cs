/*
 * Drives an energy overview with a pie chart of total energy and a column chart of power, holding
 * one slice or column per output or per group depending on the chosen category. Entering the view,
 * or picking a category, clears the device's cyclic telegrams and both series, then asks the
 * measurement or group monitoring service for each item's values. Replies arrive through
 * callbacks, are decoded from their byte payloads and are added to the series inside
 * DispatcherUtil.Invoke. The _loading flag keeps the constructor's initial selection from sending
 * requests before the view is entered.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Extension.Elvotix.Utils;
using LiveCharts;
using LiveCharts.Helpers;
using LiveCharts.Wpf;
using lanleLor.Base;
using lanleLor.Utils;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using Extension.Elvotix.Utils;

namespace Extension.Elvotix.ViewModels.Energy
{
    /// <summary>
    /// The two SeriesCollection properties are the chart data; their contents are cleared and
    /// rebuilt on each category change rather than updated in place.
    /// </summary>
    public class EnergyOverview : TabItemViewModel
    {
        /// <summary>
        /// Output-channel and group services, both pulled from parameterServices in the
        /// constructor.
        /// </summary>
        private readonly IEnergyMeasurementService _energyMeasurementService;
        private readonly IGroupMonitoringService _groupMonitoringService;
        private IOutputsProvider _outputsProvider;
        private IGroupsProvider _groupsProvider;

        public SeriesCollection EnergySplitUsageSeries { get; } = new SeriesCollection();

        public SeriesCollection PowerSeries { get; } = new SeriesCollection();

        public EnergyOverview(SasDevice device, IOutputsProvider outputsProvider, IGroupsProvider groupsProvider,
            ISahParameterServices parameterServices) : base(lanleLor.Base.Localization.LocalizableStrings.Instance["Overview"], device)
        {
            _energyMeasurementService = parameterServices.GetService<IEnergyMeasurementService>();
            _groupMonitoringService = parameterServices.GetService<IGroupMonitoringService>();
            _outputsProvider = outputsProvider;
            _groupsProvider = groupsProvider;
            // The two fixed category entries; only their EnergyGroupingType decides which provider
            // and service ApplySelectedCategory uses.
            Outputs = new ObservableCollection<EnergyGroupingItem>
            {
                new EnergyGroupingItem(string.Empty, LocalizableStrings.Messages["Outputs"].ToString(), EnergyGroupingType.Output),
                new EnergyGroupingItem(string.Empty, LocalizableStrings.Messages["Groups"].ToString(), EnergyGroupingType.Group)
            };
            EnergySplitUsageSeries = new SeriesCollection();
            PowerSeries = new SeriesCollection();
            OutputsSource = new CollectionViewSource {Source = Outputs};
            // This assignment runs while _loading is still true, so the setter only raises
            // PropertyChanged and sends no requests; _loading is cleared on the next line.
            SelectedEnergyGroupingItem = Outputs.First();
            _loading = false;
        }

        /// <summary>
        /// Each entry rebuilds the charts for the current category, so values fetched on an earlier
        /// visit are discarded.
        /// </summary>
        public override void OnEnter()
        {
            ApplySelectedCategory();
        }

        public ObservableCollection<EnergyGroupingItem> Outputs { get; }
        public CollectionViewSource OutputsSource { get; }


        EnergyGroupingItem _selectedEnergyGroupingItem;
        /// <summary>
        /// After construction, every assignment clears and refetches both charts, even when the
        /// same item is set again.
        /// </summary>
        public EnergyGroupingItem SelectedEnergyGroupingItem
        {
            get => _selectedEnergyGroupingItem;
            set
            {
                _selectedEnergyGroupingItem = value;
                OnPropertyChanged("SelectedEnergyGroupingItem");
                if (!_loading)
                    ApplySelectedCategory();
            }
        }

        void ApplySelectedCategory()
        {
            // With no selection the charts are left as they are and no telegrams are cleared.
            if (SelectedEnergyGroupingItem == null)
                return;
             
            // Clearing telegrams and both series first means replies for the new category are
            // added to empty charts.
            Device.ClearCyclicalTelegrams();
            EnergySplitUsageSeries.Clear();
            PowerSeries.Clear();

            if (SelectedEnergyGroupingItem.EnergyGroupingType == EnergyGroupingType.Group)
            {
                var grouplist = _groupsProvider.GetItems();
                foreach (var item in grouplist)
                {
                    AddGroupChartValue(item);
                }
            }
            else
            {
                var items = _outputsProvider.GetItems();
                foreach (var item in items)
                {
                    AddOutputChartValue(item);
                }
            }
        
        }

        /// <summary>
        /// Requests one output's values: total energy only when the channel has its energy
        /// consumption function enabled, power in every case; both replies come back through
        /// callbacks.
        /// </summary>
        private void AddOutputChartValue(IEnergyItem energyItem)
        {
            if (SelectedEnergyGroupingItem.EnergyGroupingType == EnergyGroupingType.Group) return;

            var getMeasureMent = _energyMeasurementService.GetChannelEnergyMeasurementParameters(energyItem.Index);

            if (getMeasureMent.IsEnergyConsumptionFunctionEnabled)
            {
                _energyMeasurementService.GetTotalEnergyConsumptionValue(energyItem.Index, data =>
                {

                    // The reply can arrive after the user has switched to Groups, so it is dropped
                    // if the category is now Group.
                    if (SelectedEnergyGroupingItem.EnergyGroupingType == EnergyGroupingType.Group)
                    {
                        return;
                    }

                    // Byte 3 of the reply picks the slice colour; bytes 4 to 7 go to
                    // BigEndian.Create and the result is divided by 1000 for kWh, e.g. a result of
                    // 12345 shows as 12.345 kWh.
                    var index = data[3];
                    var filteredData = data.Skip(4).ToArray();
                    var totalEnergy = BigEndian.Create(filteredData[0], filteredData[1], filteredData[2], filteredData[3])/1000d;
                    // The series is bound to the chart, so it is changed inside
                    // DispatcherUtil.Invoke.
                    DispatcherUtil.Invoke(() =>
                    {
                        EnergySplitUsageSeries.Add(new PieSeries
                        {
                            Title = energyItem.Name,
                            Values = new ChartValues<double> {totalEnergy},
                            LabelPoint =
                                charPoint => string.Format(charPoint.Y.ToString("N3") + " kWh"),
                            Fill = ChartColors.GetColorFromChannelIndex(index)
                        });

                        // No value yet
                        if (EnergySplitUsageSeries.All(x => ((ChartValues<double>)x.Values).All(y => y == 0)))
                        {
                            // The pie is hidden while every slice so far is zero; a slice was just
                            // added, so the collection is never empty at this check.
                            EnergySplitUsageSeriesVisibility = Visibility.Collapsed;
                        }
                        else
                        {
                            EnergySplitUsageSeriesVisibility = Visibility.Visible;
                        }
                    }, DispatcherPriority.Normal);

                });
            }

            // Power is requested even when energy consumption is disabled, so the column chart can
            // list items the pie lacks.
            _energyMeasurementService.GetPower(energyItem.Index, data =>
            {
                if (SelectedEnergyGroupingItem.EnergyGroupingType == EnergyGroupingType.Group)
                {
                    return;
                }

                var index = data[3];
                // Unlike the energy reply, power comes from the last four bytes whatever the reply
                // length; a 10-byte reply uses bytes 6 to 9, and the result divided by 1000 is
                // shown in W.
                var filteredData = data.Skip(data.Count() - 4).ToArray();
                var power = BigEndian.Create(filteredData[0], filteredData[1], filteredData[2], filteredData[3])/1000d;
                DispatcherUtil.Invoke(() =>
                {
                    PowerSeries.Add(new ColumnSeries
                    {
                        Title = energyItem.Name,
                        Values = new ChartValues<double> {power},
                        Fill = ChartColors.GetColorFromChannelIndex(index),
                        LabelPoint =
                            charPoint => charPoint.Y.ToString("N3") + " W"
                    });
                },DispatcherPriority.Normal);
            });
        }

        /// <summary>
        /// Mirrors AddOutputChartValue for one group, using the group monitoring service and
        /// dropping replies once the category is Output.
        /// </summary>
        private void AddGroupChartValue(IEnergyItem energyItem)
        {
            if (SelectedEnergyGroupingItem.EnergyGroupingType == EnergyGroupingType.Output) return;

            var getParameters= _groupMonitoringService.GetChannelGroupMonitoringParameters(energyItem.Index);

            if (getParameters.IsEnergyConsumptionFunctionEnabled)
            {
                _groupMonitoringService.GetTotalEnergyConsumptionValue(energyItem.Index, data =>
                {
                    if (SelectedEnergyGroupingItem.EnergyGroupingType == EnergyGroupingType.Output)
                    {
                        return;
                    }

                    // Same layout as the output reply: byte 3 for colour, bytes 4 to 7 for energy
                    // in thousandths of a kWh.
                    var index = data[3];
                    var filteredData = data.Skip(4).ToArray();
                    var totalEnergy = BigEndian.Create(filteredData[0], filteredData[1], filteredData[2], filteredData[3])/1000d;
                    DispatcherUtil.Invoke(() =>
                    {
                        EnergySplitUsageSeries.Add(new PieSeries
                        {
                            Title = energyItem.Name,
                            Values = new ChartValues<double> {totalEnergy},
                            Fill = ChartColors.GetColorFromChannelIndex(index),
                            LabelPoint =
                                charPoint => string.Format(charPoint.Y.ToString("N3") + " kWh")
                        });

                        // No value yet
                        if (EnergySplitUsageSeries.All(x => ((ChartValues<double>)x.Values).All(y => y == 0)))
                        {
                            EnergySplitUsageSeriesVisibility = Visibility.Collapsed;
                        }
                        else
                        {
                            EnergySplitUsageSeriesVisibility = Visibility.Visible;
                        }
                    },DispatcherPriority.Normal);
                });
            }

            _groupMonitoringService.GetPower(energyItem.Index, data =>
            {
                if (SelectedEnergyGroupingItem.EnergyGroupingType == EnergyGroupingType.Output)
                {
                    return;
                }

                var index = data[3];
                // Last four bytes, as in the output power reply.
                var filteredData = data.Skip(data.Count() - 4).ToArray();
                var power = BigEndian.Create(filteredData[0], filteredData[1], filteredData[2], filteredData[3])/1000d;
                DispatcherUtil.Invoke(() =>
                {
                    PowerSeries.Add(new ColumnSeries
                    {
                        Title = energyItem.Name,
                        Values = new ChartValues<double> {power},
                        Fill = ChartColors.GetColorFromChannelIndex(index),
                        LabelPoint =
                            charPoint => charPoint.Y.ToString("N3") + " W"
                    });
                },DispatcherPriority.Normal);
            });
        }

        /// <summary>
        /// Starts at the default Visibility.Visible; only the pie callbacks change it.
        /// </summary>
        Visibility _energySplitUsageSeriesVisibility;

        public Visibility EnergySplitUsageSeriesVisibility
        {
            get => _energySplitUsageSeriesVisibility;
            private set
            {
                _energySplitUsageSeriesVisibility = value;
                OnPropertyChanged("EnergySplitUsageSeriesVisibility");
            }
        }

        /// <summary>
        /// True until the constructor finishes; read only by the SelectedEnergyGroupingItem setter.
        /// </summary>
        bool _loading = true;
    }
}
