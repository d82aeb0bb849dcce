/*
 * Loads settings from a lighting bus device by attaching event-aggregator handlers in Load and
 * detaching them in FinishLoading. The Content property switches between a properties-loading
 * progress view model and a busy view model as work-in-progress status events arrive. Every
 * cancel-related member forwards to whichever of the two is current. A read timeout or a Timeout
 * status forces a disconnect, and so does an unknown-command event, which also carries a firmware
 * message. A closing connection ends loading without raising Loaded. The progress view model is
 * given this manager when it is built.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Events;
using Microsoft.Practices.Prism.Events;
using ICancellableViewModel = lanleLor.Base.Interfaces.ICancellableViewModel;

namespace lanleLor.Talmevio.ViewModels.Dali.PluginLoading
{
    public class DaliLoaderManager : ViewModelBase, ICancellableViewModel, INotifyPropertyChanged
    {
        private readonly DaliCommandsManager _commandsManager;
        private readonly IConnectionController _connectionController;
        private readonly ISimulationMode _simulationMode;

        private readonly LightDeviceDescription _description;

        private readonly DaliPropertiesLoadingProgressViewModel _propertiesLoadingProgressViewModel;
        private readonly DaliDeviceBusyViewModel _busyViewModel;

        /// <summary>
        /// Backing field for Content; while it is null, the getter falls back to the progress view
        /// model and stores it.
        /// </summary>
        private ICancellableViewModel _content;

        public event LoadedEventHandler Loaded;

        private readonly IEventAggregator _eventAggregator;

        public ICancellableViewModel Content
        {
            get { return _content ?? (_content = _propertiesLoadingProgressViewModel); }
            set
            {
                _content = value;
                OnPropertyChanged(() => Content);
            }
        }

        public DaliLoaderManager(
            IConnectionController connectionController,
            IEventAggregator eventAggregator,
            IUIPresenter uiPresenter,
            ISimulationMode simulationMode,
            DaliCommandsManager commandsManager,
            LightDeviceDescription description,
            ICommunicationController communicationController)
        {
            _connectionController = connectionController;
            _eventAggregator = eventAggregator;
            _simulationMode = simulationMode;
            _commandsManager = commandsManager;
            _description = description;
            // The progress view model receives this manager as one of its collaborators, alongside
            // the shared commands manager and description.
            _propertiesLoadingProgressViewModel = new DaliPropertiesLoadingProgressViewModel(commandsManager, _eventAggregator,
                uiPresenter, description, this, communicationController);
            _busyViewModel = new DaliDeviceBusyViewModel(_eventAggregator, uiPresenter);
            // Assigning through the property rather than the field raises the change notification
            // for Content.
            Content = _propertiesLoadingProgressViewModel;
        }

        /// <summary>
        /// The command name is ignored: any read timeout is routed into the Timeout branch of the
        /// status handler, which disconnects.
        /// </summary>
        private void OnReadResponseEventTimeout(string name)
        {
            OnDaliWorkiInProgressEvent(DaliWorkInProgressEvent.ResponseStatus.Timeout);
        }

        public void Load()
        {
            // Do not check DALI in simulation mode
            if (_simulationMode.IsEnabled)
            {
                return;
            }

            // These four subscriptions match one-to-one the Unsubscribe calls in FinishLoading, so
            // adding one here needs a matching removal there. In simulation mode none of them are
            // made.
            _eventAggregator.GetEvent<CommandReadResponseTimeoutEvent>().Subscribe(OnReadResponseEventTimeout);
            _eventAggregator.GetEvent<FalconConnectionStateChanged>().Subscribe(OnConnectionStateChanged);
            _eventAggregator.GetEvent<DaliWorkInProgressEvent>().Subscribe(OnDaliWorkiInProgressEvent);
            _eventAggregator.GetEvent<DaliCommandUnknownEvent>().Subscribe(OnDaliDaliCommandUnknownEvent);

            // Order matters: communication is started with the model selected by the device
            // parameters, then the CheckWorkInProgress command is sent, and only then are
            // properties refreshed.
            _commandsManager.StartDaliCommunication(_description.DaliParams.IsOldCommunicationModel);
            _commandsManager.Execute("CheckWorkInProgress");
            _connectionController.RefreshProperties();
        }

        /// <summary>
        /// The property name is not used: any unknown command is treated as incompatible firmware,
        /// and the connection is dropped with a two-line localized message.
        /// </summary>
        private void OnDaliDaliCommandUnknownEvent(string property)
        {
            var text = $"{LocalizableStrings.Messages["NoCompatibleFirmwareFound"]}{Environment.NewLine}"
                + $"{LocalizableStrings.Messages["PleaseUseTheSoftwareApplication"]}";
            _connectionController.ForceImmediateDisconnection(text);
        }

        private void OnDaliWorkiInProgressEvent(DaliWorkInProgressEvent.ResponseStatus status)
        {
            // WorkInProgress shows the busy view. ReceivedResponce or Break returns to the
            // progress view and restarts it. Any status value not listed here is ignored.
            switch (status)
            {
                case DaliWorkInProgressEvent.ResponseStatus.WorkInProgress:
                    Content = _busyViewModel;
                    // The manager itself is published, so listeners can read the Content that was
                    // just swapped in.
                    _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(this);
                    break;
                case DaliWorkInProgressEvent.ResponseStatus.ReceivedResponce:
                case DaliWorkInProgressEvent.ResponseStatus.Break:
                    // For new-generation devices, a response or break leaves Content unchanged:
                    // the busy view is not unloaded and progress is not restarted here.
                    if (_description.IsDaliNewGeneration)
                    {
                        return;
                    }
                    // The busy view is unloaded and loading is restarted before the progress view
                    // becomes Content again, and only then is the manager republished.
                    _busyViewModel.Unload();
                    _propertiesLoadingProgressViewModel.Start();
                    Content = _propertiesLoadingProgressViewModel;
                    _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(this);
                    break;
                case DaliWorkInProgressEvent.ResponseStatus.Timeout:
                    _connectionController.ForceImmediateDisconnection((string)LocalizableStrings.Messages["TimeoutTheCommandDidNotFinish"]);
                    break;
            }
        }

        /// <summary>
        /// Removes all four subscriptions, publishes null on the busy-indicator event, and unloads
        /// the busy view. Loaded is raised only when isLoaded is true, so a failed load ends
        /// without notifying subscribers.
        /// </summary>
        public void FinishLoading(bool isLoaded)
        {
            _eventAggregator.GetEvent<CommandReadResponseTimeoutEvent>().Unsubscribe(OnReadResponseEventTimeout);
            _eventAggregator.GetEvent<FalconConnectionStateChanged>().Unsubscribe(OnConnectionStateChanged);
            _eventAggregator.GetEvent<DaliWorkInProgressEvent>().Unsubscribe(OnDaliWorkiInProgressEvent);
            _eventAggregator.GetEvent<DaliCommandUnknownEvent>().Unsubscribe(OnDaliDaliCommandUnknownEvent);

            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
            _busyViewModel?.Unload();
            if (isLoaded)
            {
                Loaded?.Invoke(this, new EventArgs());
            }
        }

        #region ICancelController Members

        public ICanCancelController CanCancelController { get; set; }

        public void Cancel()
        {
            // Cancel, CanCancel, AdditionalButtons and CancelButtonCaption all follow the current
            // Content, so the cancel button reflects the busy or the progress view. Only the
            // visibility is fixed to Visible.
            Content.Cancel();
        }

        public bool CanCancel()
        {
            return Content.CanCancel();
        }

        public ViewModelBase AdditionalButtons
        {
            get { return Content.AdditionalButtons; }
        }

        public string CancelButtonCaption
        {
            get { return Content.CancelButtonCaption; }
        }

        public Visibility CancelButtonVisibility
        {
            get { return Visibility.Visible; }
        }
        #endregion ICancelController Members

        #region DaliLoaderManager.Factory
        public delegate DaliLoaderManager Factory(DaliCommandsManager commandsManager, lanleLorContext context, LightDeviceDescription description);
        #endregion DaliLoaderManager.Factory

        public delegate void LoadedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Only a closing connection (isOpening false) acts: it stops the progress view model first
        /// and then finishes loading without raising Loaded.
        /// </summary>
        private void OnConnectionStateChanged(bool isOpening)
        {
            if (isOpening)
            {
                return;
            }
            _propertiesLoadingProgressViewModel.FinishLoading();
            FinishLoading(false);
        }
    }
}
