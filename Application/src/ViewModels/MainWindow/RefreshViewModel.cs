/*
 * Shows polling progress and communication statistics by listening to the prioritized executor of
 * the communication controller. Status changes from the refresh service attach the executor
 * handlers when the state is Connected. Any other state detaches them and empties both the
 * operation list and its cache. Each executed element updates a per-name row, the speed, the
 * connection time and the remaining time, but only while monitoring is enabled. Progress is
 * updated on every execution. The telegram rate is pushed to the communication controller, the
 * refresh service and the stored settings together.
 */
using System;
using System.Linq;
using System.Windows;
using lanleLor.Communication.Interfaces;
using lanleLor.Base.Interfaces;
using lanleLor.Configuration;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Base.Localization;
using lanleLor.Base.Logger;
using System.Windows.Threading;
using lanleLor.Base.Interfaces.Communication;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;

namespace lanleLor.Application.ViewModels.MainWindow
{
    public class RefreshViewModel: NotifyPropertyChanged
    {
        private int _refreshProgress;
        private int _refreshRate;
        private int _telegramsPerSecond;
        private string _avgCommunicationSpeedRendered;
        private string _connectionTime;
        private string _timeToDisconnection;
        private string _refreshProgressInfo;

        private readonly IRefreshService _refreshService;
        private readonly ISimulationMode _simulationMode;
        private readonly ICommunicationController _communicationController;
        private readonly IDispatcherService _dispatcherService;
        private readonly ISettingsManager _settingsManager;
        private readonly IConnectionDisconnectTimer _connectionDisconnectTimer;
        private bool _isMonitoringEnabled;
        private Visibility _refreshProgressBarVisibility = Visibility.Hidden;
        private Visibility _refreshProgressInfoVisibility = Visibility.Hidden;

        /// <summary>
        /// Maps an element name to its row in Operations. Repeated executions of the same name
        /// therefore increment one row instead of adding new ones. This cache is always cleared
        /// together with Operations.
        /// </summary>
        private readonly Dictionary<string, OperationViewModel> _operationsViewModelsCache;

        public ICommand ToggleMonitoringCommand { get; }
        public ICommand CloseMonitoringWindow { get; }

        public bool IsMonitoringEnabled
        {
            get { return _isMonitoringEnabled; }
            set
            {
                _isMonitoringEnabled = value;
                OnPropertyChanged(nameof(IsMonitoringEnabled));
            }
        }

        public int RefreshRate
        {
            get { return _refreshRate; }
            private set
            {
                _refreshRate = value;
                OnPropertyChanged(nameof(RefreshRate));
            }
        }

        public string AverageCommunicationSpeedRendered
        {
            get
            {
                return _avgCommunicationSpeedRendered;
            }

            private set
            {
                _avgCommunicationSpeedRendered = value;
                OnPropertyChanged(nameof(AverageCommunicationSpeedRendered));
            }
        }

        public string ConnectionTime
        {
            get
            {
                return _connectionTime;
            }

            private set
            {
                _connectionTime = value;
                OnPropertyChanged(nameof(ConnectionTime));
            }

        }

        public string TimeToDisconnection
        {
            get
            {
                return _timeToDisconnection;
            }

            private set
            {
                _timeToDisconnection = value;
                OnPropertyChanged(nameof(TimeToDisconnection));
            }

        }

        /// <summary>
        /// Setting this property writes the rate to the controller, the refresh service and the
        /// "Telegrams per second" setting in one step.
        /// </summary>
        public int TelegramsPerSecond
        {
            get
            {
                return _telegramsPerSecond;
            }
            set
            {
                // Zero is ignored, so a zero read from anywhere leaves the previous rate and the
                // stored setting untouched.
                if (value == 0)
                {
                    return;
                }

                _telegramsPerSecond = value;
                _communicationController.RefreshRate = value;
                _refreshService.RefreshRate = value;
                _settingsManager.SetValue("Telegrams per second", value);
                OnPropertyChanged(nameof(TelegramsPerSecond));
            }
        }

        public ObservableCollection<OperationViewModel> Operations { get; }

        public int RefreshProgress
        {
            get { return _refreshProgress; }
            set
            {
                // Equal values are skipped, which avoids a change notification on every execution
                // when the percentage has not moved.
                if (_refreshProgress == value)
                {
                    return;
                }

                _refreshProgress = value;
                OnPropertyChanged(nameof(RefreshProgress));
            }
        }

        public string RefreshProgressInfo
        {
            get { return _refreshProgressInfo; }
            private set
            {
                _refreshProgressInfo = value;
                OnPropertyChanged(nameof(RefreshProgressInfo));
            }
        }

        /// <summary>
        /// Any state other than Connected or Disconnected is shown as "Invalid".
        /// </summary>
        public string Status => GetStatusText(_refreshService.Status);

        public bool RefreshRateVisible => !_simulationMode.IsEnabled;

        public Visibility RefreshProgressBarVisibility
        {
            get { return _refreshProgressBarVisibility; }
            set
            {
                _refreshProgressBarVisibility = value;
                OnPropertyChanged(nameof(RefreshProgressBarVisibility));
            }
        }

        public Visibility RefreshProgressInfoVisibility
        {
            get { return _refreshProgressInfoVisibility; }
            set
            {
                _refreshProgressInfoVisibility = value;
                OnPropertyChanged(nameof(RefreshProgressInfoVisibility));
            }
        }

        public RefreshViewModel(IRefreshService refreshService, ISimulationMode simulationMode, ICommunicationController communicationController, IDispatcherService dispatcher, ISettingsManager settingsManager, IConnectionDisconnectTimer connectionDisconnectTimer)
        {
            _communicationController = communicationController;
            _settingsManager = settingsManager;
            ToggleMonitoringCommand = new DelegateBasedCommand(() => IsMonitoringEnabled = !IsMonitoringEnabled);
            CloseMonitoringWindow = new DelegateBasedCommand(() => IsMonitoringEnabled = false);
            _refreshService = refreshService;
            // The event arguments are ignored. The current rate is always reread from the service.
            _refreshService.RefreshRateChanged += (obj, args) =>
            {
                RefreshRate = _refreshService.RefreshRate;
            };
            // Every status change re-evaluates both visibilities, which hide the progress in
            // simulation mode or when not connected.
            _refreshService.StatusChanged += (obj, args) =>
            {
                OnPropertyChanged(nameof(Status));
                RefreshProgressBarVisibility = GetRefreshProgressBarVisibility(simulationMode);
                RefreshProgressInfoVisibility = GetRefreshProgressInfoVisibility(simulationMode);

                if(_refreshService.Status == ConnectionState.Connected)
                {
                    communicationController.PrioritizedExecutor.ElementScheduled += PrioritizedExecutorElementScheduled;
                    communicationController.PrioritizedExecutor.ElementExecuted += PrioritizedExecutorElementExecuted;
                    communicationController.PrioritizedExecutor.AllElementsRemoved += PrioritizedExecutorAllElementsRemoved;
                }
                else
                {
                    // Handlers are removed on every non-Connected status. Removing a handler that
                    // was never attached has no effect on a C# event.
                    if (communicationController != null)
                    {
                        communicationController.PrioritizedExecutor.ElementScheduled -= PrioritizedExecutorElementScheduled;
                        communicationController.PrioritizedExecutor.ElementExecuted -= PrioritizedExecutorElementExecuted;
                        communicationController.PrioritizedExecutor.AllElementsRemoved -= PrioritizedExecutorAllElementsRemoved;

                        // Operations is cleared through the dispatcher because the collection is
                        // bound to the UI. The cache below is cleared directly on the calling
                        // thread.
                        _dispatcherService?.Invoke(() =>
                        {
                            if (Operations != null && Operations.Any())
                            {
                                Operations.Clear();
                            }
                        });

                        _operationsViewModelsCache.Clear();
                    }
                }
            };

            _simulationMode = simulationMode;
            _simulationMode.SimulationModeChanged += SimulationModeChanged;
            _dispatcherService = dispatcher;
            _connectionDisconnectTimer = connectionDisconnectTimer;
            Operations = new ObservableCollection<OperationViewModel>();
            _operationsViewModelsCache = new Dictionary<string, OperationViewModel>();
        }

        /// <summary>
        /// When the executor empties its queue, the rows and cache are dropped and progress is
        /// recomputed from the executor's new counts.
        /// </summary>
        private void PrioritizedExecutorAllElementsRemoved(object sender, EventArgs e)
        {
            _dispatcherService.Invoke(() => {
                Operations.Clear();
                _operationsViewModelsCache.Clear();
            });

            CalculateRefreshProgress();
        }


        /// <summary>
        /// Runs for every executed element. While monitoring is off, only the progress bar is
        /// updated.
        /// </summary>
        private void PrioritizedExecutorElementExecuted(object sender, PrioritizedExecutorEventArgs<IOperationRequest> e)
        {
            try
            {
                if (IsMonitoringEnabled)
                {
                    // Seeds the displayed rate from the controller the first time monitoring sees
                    // an execution. If the controller also reports zero, the setter ignores it.
                    if (TelegramsPerSecond == 0)
                    {
                        TelegramsPerSecond = _communicationController.RefreshRate;
                    }

                    OperationViewModel operationViewModel;
                    // An element already seen gets its count incremented and its priority
                    // overwritten with the latest one.
                    if (_operationsViewModelsCache.TryGetValue(e.Element.Name, out operationViewModel))
                    {
                        operationViewModel.NumberOfOperations++;
                        operationViewModel.Priority = e.Priority;
                    }
                    else
                    {
                        // A new row starts at a count of one because it represents the execution
                        // being handled now.
                        var ovm = new OperationViewModel(e.ExecutionMode, e.Element, e.Priority, 0)
                        {
                            NumberOfOperations = 1
                        };

                        // The cache is filled synchronously while the collection add below is
                        // queued at SystemIdle priority. Later executions of the same name can
                        // update this instance before it appears in the list.
                        _operationsViewModelsCache.Add(e.Element.Name, ovm);

                        _dispatcherService.Invoke(() => {
                            Operations.Add(ovm);
                        },
                        DispatcherPriority.SystemIdle);
                    }

                    // Formats with two decimals, so 3.456 executions per second is shown as
                    // "3.46".
                    AverageCommunicationSpeedRendered = $"{_communicationController.TimeDrivenCommandQueue.AverageExecutionsPerSecond:F2}";

                    var timespan = _communicationController.TimeDrivenCommandQueue.RunningTime;
                    // Shows the queue's running time as hours, minutes and seconds, so 1 hour 2
                    // minutes 5 seconds becomes "01:02:05".
                    ConnectionTime = FormatTimeSpan(timespan);

                    // A zero maximum connection time is shown as the localized "Never" text
                    // instead of a countdown.
                    if (_connectionDisconnectTimer.MaximumConnectionTimeInMiliseconds == 0)
                    {
                        TimeToDisconnection = LocalizableStrings.Instance.GetString("Never");
                    }
                    else
                    {
                        // Remaining time is the maximum minus the running time. With 3,600,000 ms
                        // and 00:45:10 running, this gives "00:14:50".
                        timespan = TimeSpan.FromMilliseconds(_connectionDisconnectTimer.MaximumConnectionTimeInMiliseconds);
                        timespan = timespan.Subtract(_communicationController.TimeDrivenCommandQueue.RunningTime);
                        TimeToDisconnection = FormatTimeSpan(timespan);
                    }
                }
                CalculateRefreshProgress();

            }
            catch (Exception ex)
            {
                Logger.GetLogger().LogError(ex, "Failed to show an executed operation");
            }
        }

        private static string FormatTimeSpan(TimeSpan timespan)
        {
            var sign = timespan < TimeSpan.Zero ? "-" : string.Empty;
            var duration = timespan.Duration();
            return sign + ((long)duration.TotalHours).ToString("00") + duration.ToString(@"\:mm\:ss");
        }

        private void PrioritizedExecutorElementScheduled(object sender, PrioritizedExecutorEventArgs<IOperationRequest> e)
        {
        }

        private void SimulationModeChanged()
        {
            OnPropertyChanged(nameof(RefreshRateVisible));
        }

        /// <summary>
        /// Simulation mode is checked first, so the bar stays hidden in simulation even while the
        /// status is Connected.
        /// </summary>
        private Visibility GetRefreshProgressBarVisibility(ISimulationMode simulationMode)
        {
            if (simulationMode.IsEnabled)
            {
                return Visibility.Hidden;
            }
            else if (_refreshService.Status != ConnectionState.Connected)
            {
                return Visibility.Hidden;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Shares the bar's rule, so the text and the bar are always shown or hidden together.
        /// </summary>
        private Visibility GetRefreshProgressInfoVisibility(ISimulationMode simulationMode)
        {
            if (GetRefreshProgressBarVisibility(simulationMode) == Visibility.Hidden)
            {
                return Visibility.Hidden;
            }
            else
            {
                return Visibility.Visible;
            }
        }
        
        /// <summary>
        /// Derives the position within the current polling cycle from the executor's total
        /// execution count.
        /// </summary>
        private void CalculateRefreshProgress()
        {
            var prioritizedExecutor = _communicationController.PrioritizedExecutor;
            var numberOfAllOperations = prioritizedExecutor.NumberOfAllOperations;
            var numberOperationsExecutions = prioritizedExecutor.NumberOperationsExecutions;

            // With no operations there is no cycle to measure. The previous progress and info are
            // kept, and a division by zero is avoided.
            if(numberOfAllOperations == 0)
            {
                return;
            }

            // The modulo wraps the count at each completed cycle. With 12 executions over 5
            // operations the index is 2, so progress is 40 and the info reads "3 / 5".
            var operationCurrentExecutionIndex = numberOperationsExecutions % numberOfAllOperations;
            // 100.0 makes the division floating point before truncation. Progress therefore runs
            // from 0 up to below 100 and never reaches 100 within a cycle.
            var updatedRefreshProgress = (int)(100.0 * operationCurrentExecutionIndex / numberOfAllOperations);

            RefreshProgressInfo = $"{operationCurrentExecutionIndex + 1} / {numberOfAllOperations}";
            RefreshProgress = updatedRefreshProgress;
        }

        private string GetStatusText(ConnectionState connectionState)
        {
            switch (connectionState)
            {
                case ConnectionState.Connected:
                    return LocalizableStrings.Instance.GetString("ConnectedString");
                case ConnectionState.Disconnected:
                    return LocalizableStrings.Instance.GetString("DisconnectedString");
                default:
                    return "Invalid";
            }
        }
    }
}
