/*
 * Drives the busy screen shown while a device extension runs its setup after connecting. Start
 * publishes this object to the busy indicator, lets the extension initialize, then schedules the
 * extension's operations and waits for them. Each executed operation arrives through the
 * controller's OperationExecuted event, is listed newest first and advances the percentage. A
 * timeout or error switches to a disconnect state and closes the connection on a background task,
 * and Cancel does the same teardown when the user asks. The controllers, dispatcher and aggregator
 * are set only by Start, so reporting, Cancel and the buttons depend on Start having run.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Ionic.Zip;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Localization;
using lanleLor.Base.Logger;
using lanleLor.GUI.ViewModels;
using Microsoft.Practices.Prism.Events;
using Timer = System.Timers.Timer;

namespace lanleLor.Base.ViewModels
{
    public class ExtensionInitializationProgressViewModel : ViewModelBase, ICancellableViewModel, INotifyPropertyChanged, IExtensionInitializationProgressController
    {
        private int _numberOfExecutedOperations;
        private int _totalNumberOfOperationsToBeExecuted;
        private IEventAggregator _eventAggregator;
        private ICommunicationController _communicationController;
        private IConnectionController _connectionController;
        /// <summary>
        /// Start returns this field. It keeps the enum's default unless the timeout, error or
        /// cancel paths, or a non-success schedule result, overwrite it.
        /// </summary>
        private ExtensionInitializationResult _extensionInitializationResult;
        private readonly BoostAndDoneButtonViewModel _boostAndDoneButtonViewModel;
        private PropertiesReadingViewModelState _state;
        private string _status;
        private string _customErrorMessage;
        private bool _showDetailedData;
        private Visibility _showDetailedDataVisibility;
        private IDispatcherService _dispatcherService;
        
        public Visibility ShowDetailedDataVisibility
        {
            get { return _showDetailedDataVisibility; }
            private set
            {
                _showDetailedDataVisibility = value;
                OnPropertyChanged(nameof(ShowDetailedDataVisibility));
            }
        }

        public PropertiesReadingViewModelState State
        {
            get { return _state; }
            private set
            {
                _state = value;
                OnPropertyChanged(nameof(State));
            }
        }

        public string Status
        {
            get { return _status; }
            private set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public string CustomErrorMessage
        {
            get { return _customErrorMessage; }
            private set
            {
                _customErrorMessage = value;
                OnPropertyChanged(nameof(CustomErrorMessage));
            }
        }

        public string DeviceName { get; private set; }

        /// <summary>
        /// Newest report first. Both report methods insert on the dispatcher thread because the
        /// view binds to this collection.
        /// </summary>
        public ObservableCollection<OperationExecutionStatusViewModel> ReadPropertiesWithStatus { get; }

        public ExtensionInitializationProgressViewModel()
        {
            ReadPropertiesWithStatus = new ObservableCollection<OperationExecutionStatusViewModel>();

            // Done clears the busy indicator and boost sets the controller's refresh rate to 60.
            // Both use fields assigned in Start, so pressing either before Start fails with a null
            // reference.
            AdditionalButtons = _boostAndDoneButtonViewModel = new BoostAndDoneButtonViewModel(
                () =>
                {
                    _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
                },
                () =>
                {
                    _communicationController.RefreshRate = 60;
                });
        }

        public async Task<ExtensionInitializationResult> Start(IEventAggregator eventAggregator, IDispatcherService dispatcherService, IConnectionController connectionController, ICommunicationController communicationController, IExtension extension)
        {
            try
            {
                // Materialized once, so the count and the scheduled operations come from the same
                // sequence.
                var operationRequests = extension.GetOperationRequestsToBeExecutedAfterConnecting().ToArray();

                DeviceName = extension.DeviceBrandingData.DeviceName;
                TotalNumberOfOperationsToBeExecuted = operationRequests.Length;
                State = PropertiesReadingViewModelState.Reading;
                Status = string.Format(LocalizableStrings.Instance[nameof(LocalizableStrings.InitializingExtension)], extension.DeviceInfo.DeviceName);

                _eventAggregator = eventAggregator;
                _connectionController = connectionController;
                _communicationController = communicationController;
                _dispatcherService = dispatcherService;
                // Publishing this object shows it in the busy indicator. Finish later publishes
                // null to remove it.
                _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(this);

                // The extension receives this object as its progress controller and may report its
                // own steps before the scheduled operations run. The dispatcher service is already
                // set for that.
                await extension.PerformInitializationAfterConnectionIsEstablishedAsync(communicationController, this);


                // With no operations this returns Success at once. The finally block still runs:
                // removing the never-added handler has no effect, and the indicator is still
                // cleared.
                if (TotalNumberOfOperationsToBeExecuted <= 0)
                    return ExtensionInitializationResult.Success;

                // Subscribed only for this run. The finally block removes the handler on every
                // exit, so later operations on the shared controller are not reported here.
                communicationController.OperationExecuted += CommunicationControllerOperationExecuted;
                var result = await _communicationController.ScheduleAndWaitUntilExecutedAsync(operationRequests.Select(or => or.Operation), Priority.Normal);
                // Any overall result other than Success is recorded as Cancelled, replacing
                // whatever the event handler stored before this point.
                if (result != ExecutionResult.Success)
                    _extensionInitializationResult = ExtensionInitializationResult.Cancelled;

                _boostAndDoneButtonViewModel.BoostVisibility = Visibility.Hidden;
                ShowDetailedDataVisibility = Visibility.Hidden;

                Logger.Logger.GetLogger().LogInfo($"{DeviceName} extension is initialized with result: {_extensionInitializationResult}");
                return _extensionInitializationResult;
            }
            catch (Exception e)
            {
                Logger.Logger.GetLogger().LogInfo($"{DeviceName} extension is initialized with error: {e.Message}");
                // The exception is rethrown after logging. The finally block still unsubscribes
                // and schedules the indicator to close.
                throw;
            }
            finally
            {
                communicationController.OperationExecuted -= CommunicationControllerOperationExecuted;
                // Finish only starts a timer, so the busy indicator disappears about 100 ms after
                // Start returns.
                Finish();
            }
        }

        /// <summary>
        /// Blocks until the item is inserted on the dispatcher thread. The returned item can be
        /// kept so its Result can be updated later through the internal setter.
        /// </summary>
        public OperationExecutionStatusViewModel ReportOperationExecution(string description, ExecutionResult executionResult)
        {
            var newItem = new OperationExecutionStatusViewModel(description, executionResult);
            _dispatcherService.Invoke(() =>
            {
                // Inserting at index 0 keeps the newest report at the top of the list.
                ReadPropertiesWithStatus.Insert(0, newItem);
            }, DispatcherPriority.Normal);
            return newItem;
        }

        public async Task<OperationExecutionStatusViewModel> ReportOperationExecutionAsync(string description, ExecutionResult executionResult)
        {
            var result = new OperationExecutionStatusViewModel(description, executionResult);
            await _dispatcherService.InvokeAsync(() =>
            {
                ReadPropertiesWithStatus.Insert(0, result);
            }, DispatcherPriority.Normal);
            return result;
        }

        /// <summary>
        /// The report is awaited first, so the failed operation is listed before the screen
        /// switches to the disconnect state.
        /// </summary>
        private async void CommunicationControllerOperationExecuted(object sender, OperationExecutedEventArgs e)
        {
            await ReportOperationExecutionAsync(e.Operation.UserFriendlyName, e.ExecutionResult);

            // Timeout path: shows the disconnect state with the blocked-or-inaccessible message,
            // hides cancel, boost and details, records the timeout result and closes the
            // connection without waiting.
            if (e.ExecutionResult == ExecutionResult.Timeout)
            {
                State = PropertiesReadingViewModelState.DisconnectingDueToError;
                ShowDetailedData = false;
                Status = string.Format(LocalizableStrings.Instance[nameof(LocalizableStrings.DisconnectingDueToError)], DeviceName);
                CustomErrorMessage = LocalizableStrings.Instance[nameof(LocalizableStrings.DeviceBlockedInEtsOrInaccessible)];
                CanCancelController.CancelButtonVisibility = Visibility.Collapsed;
                _boostAndDoneButtonViewModel.BoostVisibility = Visibility.Hidden;
                ShowDetailedDataVisibility = Visibility.Hidden;
                _extensionInitializationResult = ExtensionInitializationResult.CommunicationTimeoutOrDeviceIsLocked;

                // Close is not awaited. The teardown and the switch to the Error state happen on
                // the thread pool while this handler goes on.
                Close();
                Logger.Logger.GetLogger().LogError($"Timeout when executing {e.Operation}");
            }
            else if(e.ExecutionResult == ExecutionResult.Error)
            {
                // Error path: makes the same screen changes as a timeout, but waits for the
                // connection to close before recording Error and showing the Disconnected state
                // with the done button.
                CanCancelController.CancelButtonVisibility = Visibility.Collapsed;
                _boostAndDoneButtonViewModel.BoostVisibility = Visibility.Hidden;
                ShowDetailedDataVisibility = Visibility.Hidden;
                State = PropertiesReadingViewModelState.DisconnectingDueToError;
                ShowDetailedData = false;
                Status = string.Format(LocalizableStrings.Instance[nameof(LocalizableStrings.DisconnectingDueToError)], DeviceName);
                CustomErrorMessage = LocalizableStrings.Instance[nameof(LocalizableStrings.DeviceBlockedInEtsOrInaccessible)];

                // The continuation is attached before the task starts and is then awaited. The
                // counter below therefore advances only after the teardown and the state change
                // finish.
                var closingTask = new Task(StopCommunicationAndCloseCommunication);
                var continuationTask = closingTask.ContinueWith(_ =>
                {
                    Status = string.Empty;
                    _extensionInitializationResult = ExtensionInitializationResult.Error;
                    _boostAndDoneButtonViewModel.Visibility = Visibility.Visible;
                    State = PropertiesReadingViewModelState.Disconnected;
                    ShowDetailedData = false;
                });
                closingTask.Start();
                await continuationTask;


            }

            // Counted for every result, success or not, so PercentComplete shows operations
            // finished rather than succeeded.
            NumberOfExecutedOperations++;
        }

        private void Close()
        {
            // Fire-and-forget teardown for the timeout path. ContinueWith without options runs on
            // any outcome, so the state still switches if closing throws.
            var closingTask = new Task(StopCommunicationAndCloseCommunication);
            closingTask.ContinueWith(_ =>
            {
                _boostAndDoneButtonViewModel.Visibility = Visibility.Visible;
                State = PropertiesReadingViewModelState.Error;
                Status = string.Empty;
            });
            closingTask.Start();
        }

        private void Finish()
        {
            // With AutoReset false the timer fires once, and its handler disposes it. The Elapsed
            // handler runs on a thread-pool thread.
            var finishClosingTimer = new Timer(100) {AutoReset = false};
            finishClosingTimer.Elapsed += (obj, args) =>
            {
                _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
                finishClosingTimer.Stop();
                finishClosingTimer.Dispose();
            };
            finishClosingTimer.Start();
        }

        public int NumberOfExecutedOperations
        {
            get { return _numberOfExecutedOperations; }
            set
            {
                // Equal values return early, so the percentage is announced only on a real change.
                if (value == _numberOfExecutedOperations) return;
                _numberOfExecutedOperations = value;
                OnPropertyChanged(nameof(NumberOfExecutedOperations));
                OnPropertyChanged(nameof(PercentComplete));
            }
        }

        public int TotalNumberOfOperationsToBeExecuted
        {
            get { return _totalNumberOfOperationsToBeExecuted; }
            set
            {
                _totalNumberOfOperationsToBeExecuted = value;
                OnPropertyChanged(nameof(TotalNumberOfOperationsToBeExecuted));
                OnPropertyChanged(nameof(PercentComplete));
            }
        }

        /// <summary>
        /// Computed on each read from the two counters, with fractions truncated. For example, 3 of
        /// 8 gives (int)(3 * 12.5) = 37, and 1 of 3 gives 33.
        /// </summary>
        public int PercentComplete => (int) (NumberOfExecutedOperations*(100d/TotalNumberOfOperationsToBeExecuted));

        public bool ShowDetailedData
        {
            get { return _showDetailedData; }
            set
            {
                _showDetailedData = value;
                OnPropertyChanged(nameof(ShowDetailedData));
            }
        }

        #region ICancellableViewModel

        /// <summary>
        /// User cancellation hides the buttons, shows the disconnecting state and closes the
        /// connection on a background task. After closing, the result becomes Cancelled; 2.5 s
        /// later the done button appears and the busy indicator is cleared.
        /// </summary>
        public void Cancel()
        {
            _boostAndDoneButtonViewModel.BoostVisibility = Visibility.Collapsed;
            CanCancelController.CancelButtonVisibility = Visibility.Collapsed;
            State = PropertiesReadingViewModelState.Disconnecting;
            Status = string.Format(LocalizableStrings.Instance[nameof(LocalizableStrings.Disconnecting)], DeviceName);
            var closingTask = new Task(StopCommunicationAndCloseCommunication);
            // The lambda is async, so ContinueWith returns a task of a task that nothing waits on.
            // The delay starts only after the closing task has finished.
            closingTask.ContinueWith(async t =>
            {
                _extensionInitializationResult = ExtensionInitializationResult.Cancelled;
                await Task.Delay(2500);
                _boostAndDoneButtonViewModel.Visibility = Visibility.Visible;
                _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
                Status = string.Empty;
            });
            closingTask.Start();
        }

        /// <summary>
        /// Stops the controller and clears its queue before closing the connection itself. Used by
        /// the timeout, error and cancel paths.
        /// </summary>
        private void StopCommunicationAndCloseCommunication()
        {
            _communicationController.Stop();
            _communicationController.Clear(false);
            _connectionController.CloseConnection();
        }

        public bool CanCancel()
        {
            return true;
        }

        /// <summary>
        /// The timeout, error and cancel paths use this without a null check, so it must be
        /// assigned before they run.
        /// </summary>
        public ICanCancelController CanCancelController { get; set; }
        /// <summary>
        /// Left empty; the cancel button's visibility is switched through CanCancelController
        /// instead.
        /// </summary>
        public void EnableCancelButton() { }

        public ViewModelBase AdditionalButtons { get; }

        public string CancelButtonCaption => null;
        public Visibility CancelButtonVisibility => Visibility.Visible;
        #endregion
    }
}
