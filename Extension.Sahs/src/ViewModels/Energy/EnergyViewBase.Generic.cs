/*
 * Drives the energy page for a list of energy items: the current and power step charts, the two
 * meter column charts and the reset, voltage and power-factor commands. The constructor gets the
 * services, copies the provider's items, builds the commands and subscribes to the read-write
 * event that turns the commands on or off. StartRefreshingCharts starts a one-second timer. Each
 * tick reads current and power samples from SelectedEnergyItem and writes them into the step
 * series. It then copies meter readings into the column series when the item flags them as
 * prepared. InitialazeSeriesCollection must run before the first tick, because the tick writes
 * into the value lists by index.
 */
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Extension.Elvotix.ViewModels.Energy
{
    /// <summary>
    /// Base for views over one kind of energy item; the code below checks T at run time against
    /// Output and Group to pick a reset service.
    /// </summary>
    public abstract class EnergyViewBase<T> : EnergyViewBase
        where T : IEnergyItem
    {
        #region Commands

        public ICommand ResetTotalEnergyMeterCommand { get; }
        public ICommand SetVoltageCommand { get; }
        public ICommand SetPowerFactorCosPhiCopmmand { get; }
        public ICommand RefreshCommand { get; }

        #endregion

        #region Services

        protected IEnergyMeasurementService EnergyMeasurementService { get; private set; }
        protected IEnergyMeasurementTemplateService EnergyMeasurementTemplateService { get; private set; }
        protected IGroupMonitoringService GroupMonitoringService { get; private set; }
        protected IEventAggregator EventAggregator { get; private set; }

        #endregion

        #region Fields

        #region Graphics

        /// <summary>
        /// Number of points in the current and power step series and the number of samples asked
        /// for on each tick; it is also the loop bound in InitialazeSeriesCollection, so the other
        /// two lists can never be longer than this.
        /// </summary>
        private int _stepSeriesMaxItems = 20;
        /// <summary>
        /// Number of total meter columns; the column at index 6 (7 - 1) gets the "Yesterday" suffix
        /// in its label.
        /// </summary>
        private int _totalMetercolumnSeriesMaxItems = 7;
        /// <summary>
        /// Protected so a derived view can change the intermediate column count, which only takes
        /// effect when InitialazeSeriesCollection runs afterwards.
        /// </summary>
        protected int _intermediateMeterColumnSeriesMaxItemx = 3;
        /// <summary>
        /// Holds the last element of the most recent total meter reading.
        /// </summary>
        private double _lastTotalMeterValue = 0;

        #region Current Series

        private List<ObservableValue> _currentSeriesValues = new List<ObservableValue>();
        public SeriesCollection CurrentSeriesCollection { get; } = new SeriesCollection();

        #endregion

        #region Power Series

        private List<ObservableValue> _powerSeriesValues = new List<ObservableValue>();
        public SeriesCollection PowerSeriesCollection { get; } = new SeriesCollection();

        #endregion

        #region Intermediate Meter 1 Series
        private List<ObservableValue> _intermediateMeter1SeriesValues = new List<ObservableValue>();
        public SeriesCollection IntermediateMeter1SeriesCollection { get; } = new SeriesCollection();

        #endregion

        #region Total Meter Series (abbr.: tm)

        private List<ObservableValue> _totalMeterSeriesValues = new List<ObservableValue>();
        public SeriesCollection TotalMeterSeriesCollection { get; } = new SeriesCollection();

        #endregion

        #endregion

        private readonly IMessageBoxService _messageBoxService;

        /// <summary>
        /// Ticks every 1000 ms; Elapsed is only attached in StartRefreshingCharts and detached in
        /// StopRefreshingCharts.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// True between StartRefreshingCharts and StopRefreshingCharts; while it is true, a change
        /// of selection makes the device requests be rebuilt.
        /// </summary>
        private bool _entered;
        /// <summary>
        /// Set while InitializeChartsOnce copies meter data; cleared again on a new selection and
        /// in ClearCharts so the next tick reads meter data again.
        /// </summary>
        private bool _updating;
        /// <summary>
        /// Taken with TryEnter in InitializeChartsOnce, so a tick that overlaps a running one skips
        /// the meter update instead of waiting.
        /// </summary>
        private readonly object _chartsLock = new object();
        private Visibility _isEnergyConsumptionVisible;
        private Visibility _isIntermediateMeterVisible;
        private Visibility _isVoltageAndPowerFactorVisible;
        private Visibility _isStatusSwitchingVisible;
        private IEnergyItem _selectedEnergyItem;
        private string _intermediateMeterTotalEnergy;
        private string _currentVoltage;
        private string _currentPowerFactorCosPhi;
        /// <summary>
        /// Starting values for the voltage and cos phi inputs that SetVoltageCommand and
        /// SetPowerFactorCosPhiCopmmand send.
        /// </summary>
        private int _voltage = 10;
        private double _powerFactorCosPhi = 0.05;

        #endregion
        protected EnergyViewBase(SasDevice device, IEnergyItemProvider<T> energyItemProvider, ISahParameterServices parameterServices, string header, string itemsLabel, IEventAggregator eventAggregator, IMessageBoxService messageBoxService)
            : base(device, header, itemsLabel)
        {
            // The services are looked up once here and used by the commands below.
            EnergyMeasurementService = parameterServices.GetService<IEnergyMeasurementService>();
            EnergyMeasurementTemplateService = parameterServices.GetService<IEnergyMeasurementTemplateService>();
            GroupMonitoringService = parameterServices.GetService<IGroupMonitoringService>();
            EventAggregator = eventAggregator;
            _messageBoxService = messageBoxService;
            _timer = new Timer(1000);

            EnergyItemProvider = energyItemProvider;
            // The items are copied from the provider once, at construction.
            EnergyItems = new ObservableCollection<T>(energyItemProvider.GetItems());
            EnergyItemsSource = new CollectionViewSource() { Source = EnergyItems };

            #region Event and Commands

            // The payload is inverted into IsEnabled in OnSwitchToReadWriteEvent, so true disables
            // every command.
            EventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);

            ResetTotalEnergyMeterCommand = new DelegateBasedCommand(() =>
            {
                var result = _messageBoxService.Show(LocalizableStrings.Messages["ResetMeterQuestion"].ToString(), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);

                // Nothing is reset when the user answers No or when no item is selected.
                if (result == MessageBoxResult.No || SelectedEnergyItem == null)
                    return;

                // T is checked at run time to choose the service; if T is neither Output nor
                // Group, no reset is sent, but the meter is still refreshed below.
                if (typeof(T) == typeof(Output))
                {
                    var isEnabled = EnergyMeasurementService.ResetTotalEnergyMeter(SelectedEnergyItem.Index);
                    // A false result from the service leads to an information message.
                    ShowMessageBox(isEnabled);
                }

                if (typeof(T) == typeof(Group))
                {
                    var isEnabled = GroupMonitoringService.ResetTotalEnergyMeter(SelectedEnergyItem.Index);
                    ShowMessageBox(isEnabled);
                }

                // The meter is read again after the reset, so the view shows the new total.
                SelectedEnergyItem?.RefreshTotalEnergyMeter();
            });

            SetVoltageCommand = new DelegateBasedCommand(() =>
            {
                // Sends the bound Voltage for the selected item's index.
                EnergyMeasurementService.SetVoltage(SelectedEnergyItem.Index, Voltage);
            });

            SetPowerFactorCosPhiCopmmand = new DelegateBasedCommand(() =>
            {
                // The double input is narrowed to float for the service call.
                EnergyMeasurementService.SetPowerFactorCosPhi(SelectedEnergyItem.Index, (float)PowerFactorCosPhi);
            });
            RefreshCommand = new DelegateBasedCommand(() =>
            {
                SelectedEnergyItem?.RefreshTotalEnergyMeter();
            });

            #endregion
        }

        /// <summary>
        /// The casts hold because all four commands are created as DelegateBasedCommand in the
        /// constructor.
        /// </summary>
        private void OnSwitchToReadWriteEvent(bool e)
        {
            IsEnabled = !e;
            ((DelegateBasedCommand)ResetTotalEnergyMeterCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)SetVoltageCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)SetPowerFactorCosPhiCopmmand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)RefreshCommand).CanExecuteFlag = IsEnabled;
        }

        private void ShowMessageBox(bool isEnabled)
        {
            // Only a false result shows a message; success stays silent.
            if (!isEnabled)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }

        protected IEnergyItemProvider<T> EnergyItemProvider { get; }
        public ObservableCollection<T> EnergyItems { get; }

        #region Bindings

        public Visibility IsEnergyConsumptionVisible
        {
            get { return _isEnergyConsumptionVisible; }
            set
            {
                _isEnergyConsumptionVisible = value;
                OnPropertyChanged("IsEnergyConsumptionVisible");
            }
        }

        public Visibility IsIntermediateMeterVisible
        {
            get { return _isIntermediateMeterVisible; }
            set
            {
                _isIntermediateMeterVisible = value;
                OnPropertyChanged("IsIntermediateMeterVisible");
            }
        }

        public Visibility IsVoltageAndPowerFactorVisible
        {
            get { return _isVoltageAndPowerFactorVisible; }
            set
            {
                _isVoltageAndPowerFactorVisible = value;
                OnPropertyChanged("IsVoltageAndPowerFactorVisible");
            }
        }

        public Visibility IsStatusSwitchingVisible
        {
            get { return _isStatusSwitchingVisible; }
            set
            {
                _isStatusSwitchingVisible = value;
                OnPropertyChanged("IsStatusSwitchingVisible");
            }
        }

        public IEnergyItem SelectedEnergyItem
        {
            get { return _selectedEnergyItem; }
            set
            {
                // Clearing the flag lets the next tick load meter data for the new item. There is
                // no equality check, so setting the same item again still rebuilds the requests.
                _updating = false;
                _selectedEnergyItem = value;
                OnPropertyChanged("SelectedEnergyItem");
                if (_entered)
                {
                    // The old item's cyclical telegrams are dropped before InitializeRequests
                    // registers the requests for the new item.
                    Device.ClearCyclicalTelegrams();
                    InitializeRequests();
                }
            }
        }

        public string IntermediateMeterTotalEnergy
        {
            get { return _intermediateMeterTotalEnergy; }
            set { _intermediateMeterTotalEnergy = value; OnPropertyChanged("IntermediateMeterTotalEnergy"); }
        }

        public string CurrentVoltage
        {
            get { return _currentVoltage; }
            set { _currentVoltage = value; OnPropertyChanged("CurrentVoltage"); }
        }

        public string CurrentPowerFactorCosPhi
        {
            get { return _currentPowerFactorCosPhi; }
            set { _currentPowerFactorCosPhi = value; OnPropertyChanged("CurrentPowerFactorCosPhi"); }
        }

        public int Voltage
        {
            get { return _voltage; }
            set { _voltage = value; OnPropertyChanged("Voltage"); }
        }

        public double PowerFactorCosPhi
        {
            get { return _powerFactorCosPhi; }
            set { _powerFactorCosPhi = value; OnPropertyChanged("PowerFactorCosPhi"); }
        }

        #endregion


        #region Public/Protected Methods

        /// <summary>
        /// Refresh intermediate meter
        /// </summary>
        protected void RefreshIntermediateMeter()
        {
            SelectedEnergyItem?.RefreshIntermediateMeter();
        }

        /// <summary>
        /// Hook for derived views to set up device requests; it is called from
        /// StartRefreshingCharts and on each selection change while the charts are running.
        /// </summary>
        protected virtual void InitializeRequests()
        {

        }

        #region Graphics

        /// <summary>
        /// Zeroes the current, power and total meter points but not the intermediate meter points.
        /// It restarts monitoring on the selected item, so an item must be selected.
        /// </summary>
        public void ClearCharts()
        {
            _updating = false;
            SelectedEnergyItem.StartMonitoring();
            for (int i = 0; i < _currentSeriesValues.Count; i++)
                _currentSeriesValues[i].Value = 0;

            for (int i = 0; i < _powerSeriesValues.Count; i++)
                _powerSeriesValues[i].Value = 0;

            for (int i = 0; i < _totalMeterSeriesValues.Count; i++)
                _totalMeterSeriesValues[i].Value = 0;
        }

        /// <summary>
        /// Rebuilds all four series from fresh ObservableValue objects. With the defaults 20, 7 and
        /// 3, the lists end up holding 20, 20, 7 and 3 values. The charts wrap these same objects,
        /// so a later change to a Value updates the chart without rebuilding it.
        /// </summary>
        public void InitialazeSeriesCollection()
        {
            _currentSeriesValues.Clear();
            _powerSeriesValues.Clear();
            _totalMeterSeriesValues.Clear();
            _intermediateMeter1SeriesValues.Clear();
            CurrentSeriesCollection.Clear();
            PowerSeriesCollection.Clear();
            IntermediateMeter1SeriesCollection.Clear();
            TotalMeterSeriesCollection.Clear();

            for (int g = 0; g < _stepSeriesMaxItems; g++)
            {
                _currentSeriesValues.Add(new ObservableValue());
                _powerSeriesValues.Add(new ObservableValue());
                if (g < _totalMetercolumnSeriesMaxItems)
                {
                    _totalMeterSeriesValues.Add(new ObservableValue());
                }
                if (g < _intermediateMeterColumnSeriesMaxItemx)
                {
                    _intermediateMeter1SeriesValues.Add(new ObservableValue());
                }
            }

            CurrentSeriesCollection.Add(new StepLineSeries
            {
                Title = LocalizableStrings.Messages["CurrentmA"].ToString(),
                Values = new ChartValues<ObservableValue>(_currentSeriesValues),
                LabelPoint = charPoint => charPoint.Y.ToString("N0")
            });

            PowerSeriesCollection.Add(new StepLineSeries
            {
                Title = LocalizableStrings.Messages["Power"].ToString(),
                Values = new ChartValues<ObservableValue>(_powerSeriesValues),
                LabelPoint = charPoint => charPoint.Y.ToString("N3")
            });

            IntermediateMeter1SeriesCollection.Add(new ColumnSeries
            {
                Values = new ChartValues<ObservableValue>(_intermediateMeter1SeriesValues),
                Title = LocalizableStrings.Messages["EnergyKWh"].ToString(),
                LabelPoint = charPoint => charPoint.Y.ToString("N3")
            });

            TotalMeterSeriesCollection.Add(new ColumnSeries
            {
                Values = new ChartValues<ObservableValue>(_totalMeterSeriesValues),
                Title = LocalizableStrings.Messages["EnergyKWh"].ToString(),
                LabelPoint = charPoint => (charPoint.Key == _totalMetercolumnSeriesMaxItems - 1 ? $"{charPoint.Y.ToString("N3")} - {LocalizableStrings.Messages["Yesterday"]}" : charPoint.Y.ToString("N3"))
            });
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies meter readings into the column series only when the selected item says a reading
        /// is prepared; each copy clears the item's flag so the same data is not read again.
        /// </summary>
        private void InitializeChartsOnce()
        {
            // Returns at once if another thread holds the lock, so the timer thread never blocks
            // here.
            if (!System.Threading.Monitor.TryEnter(_chartsLock))
                return;
            try
            {
                if (_updating)
                    return;

                if (SelectedEnergyItem.IsReadPowerFromMeterPrepared)
                {
                    _updating = true;
                    // If fewer values come back than there are columns, the indexing below throws.
                    // The catch then clears _updating while the prepared flag stays set, so the
                    // next tick tries again.
                    var totalMeterValues = SelectedEnergyItem.ReadPowerFromMeter(Meter.TotalMeter, _totalMetercolumnSeriesMaxItems).ToList();

                    _lastTotalMeterValue = totalMeterValues.Last();

                    for (int i = 0; i < _totalMetercolumnSeriesMaxItems; i++)
                    {
                        _totalMeterSeriesValues[i].Value = totalMeterValues[i];
                    }
                    SelectedEnergyItem.IsReadPowerFromMeterPrepared = false;
                    _updating = false;
                }

                if (SelectedEnergyItem.IsReadIntermediateMeterPrepared)
                {
                    _updating = true;
                    // The reading is reversed before copying; for example, a reading of [a, b, c]
                    // is shown as columns c, b, a.
                    var intermediateMeterValues = SelectedEnergyItem.ReadPowerFromMeter(Meter.IntermediateMeter1, _intermediateMeterColumnSeriesMaxItemx).Reverse().ToList();

                    for (int i = 0; i < _intermediateMeterColumnSeriesMaxItemx; i++)
                    {
                        _intermediateMeter1SeriesValues[i].Value = intermediateMeterValues[i];
                    }
                    SelectedEnergyItem.IsReadIntermediateMeterPrepared = false;
                    _updating = false;
                }
            }
            catch (Exception)
            {
                // The exception is swallowed so the timer keeps running; only the busy flag is
                // reset.
                _updating = false;
            }
            finally
            {
                // The lock is released on every path after a successful TryEnter, including the
                // early return when _updating is set.
                System.Threading.Monitor.Exit(_chartsLock);
            }
        }

        /// <summary>
        /// Virtual hook whose base version only raises PropertyChanged for SelectedEnergyItem.
        /// </summary>
        protected virtual void OnSelectedEnergyItemChanged(T selectedEnergyItem)
        {

            OnPropertyChanged("SelectedEnergyItem");
        }
        #endregion

        /// <summary>
        /// Of these two items, the tick only pushes values to Item2, and only when it is a
        /// MonitoringLoadStatusViewModel or a MonitoringGroupStatusViewModel.
        /// </summary>
        public ViewModelBase MonitoringAndSupervisionItem1 { get; protected set; }
        public ViewModelBase MonitoringAndSupervisionItem2 { get; protected set; }

        /// <summary>
        /// Attaches the tick handler and starts the timer; it is paired with StopRefreshingCharts,
        /// which detaches the handler.
        /// </summary>
        public void StartRefreshingCharts()
        {
            _entered = true;
            InitializeRequests();
            _timer.Elapsed += Timer_Elapsed;
            _timer.Start();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Up to _stepSeriesMaxItems recent samples are read; the Last() calls below need at
            // least one sample of each kind.
            var currentValues = SelectedEnergyItem.GetCurrent(_stepSeriesMaxItems).ToList();
            var powerValues = SelectedEnergyItem.GetPower(_stepSeriesMaxItems).ToList();

            if (MonitoringAndSupervisionItem2 is MonitoringLoadStatusViewModel monitoringLoadStatusViewModel)
            {
                // Only the newest current and power sample feed the load percentage.
                monitoringLoadStatusViewModel.UpdateCurrentLoadPercentage(currentValues.Last(), powerValues.Last());
            }

            if (MonitoringAndSupervisionItem2 is MonitoringGroupStatusViewModel monitoringGroupStatusViewModel)
            {
                monitoringGroupStatusViewModel.UpdateCurrentLoadPercentage(currentValues.Last(), powerValues.Last());
            }

            for (int i = 0; i < _stepSeriesMaxItems; i++)
            {
                if (i < currentValues.Count)
                    _currentSeriesValues[_stepSeriesMaxItems - currentValues.Count + i].Value = currentValues[i] * 1000;

                if (i < powerValues.Count)
                    _powerSeriesValues[_stepSeriesMaxItems - powerValues.Count + i].Value = powerValues[i];
            }

            // The meter columns are updated after the step series, once per tick.
            InitializeChartsOnce();
        }

        public void StopRefreshingCharts()
        {
            // Clearing _entered first stops selection changes from rebuilding the requests after
            // the charts have stopped.
            _entered = false;
            _timer.Stop();
            _timer.Elapsed -= Timer_Elapsed;
        }
    }
}
