/*
 * Base view model for the connected panel: it holds the connection controller, presenter and
 * message box service, and runs every disconnect through one path. A disconnect can come from the
 * user going back (with an optional confirmation), from a SilentDisconnectEvent, or from the
 * controller raising ConnectionClosed. That path can show a message and the busy indicator, then
 * closes the connection on a background worker. When the worker completes it clears the busy
 * indicator, publishes the disconnected state for simulation or for the live link, and clears the
 * channel lists. Navigation back, when asked for, starts right away and does not wait for the
 * worker.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using lanleLor.Application.Presenter;
using lanleLor.Application.ViewModels.MainWindow;

namespace lanleLor.Application.ViewModels.Connection
{
    public abstract class ConnectionViewModel : ViewModelBase, IViewModelState
    {
        private ConnectionWrapperViewModel _connectionWrapperViewModel;
        private ViewModelBase _extensionViewModel;

        private readonly IEventAggregator _eventAggregator;
        private readonly ReadWriteModeViewModel _readWriteViewModel;
        private readonly IExtensionsManager _extensionsManager;
        private readonly HelpViewModel _helpViewModel;
        private readonly MainWindowViewModel _mainWindowViewModel;

        protected readonly IConnectionController ConnectionController;
        protected readonly ISimulationMode SimulationMode;
        protected readonly ViewModelPresenter Presenter;
        protected readonly IMessageBoxService MessageBoxService;

        public lanleLorContext lanleLorContext { get; set; }

        public ConnectionWrapperViewModel ConnectionWrapperViewModel
        {
            get { return _connectionWrapperViewModel; }
            set
            {
                _connectionWrapperViewModel = value;
                OnPropertyChanged("ConnectionWrapperViewModel");
            }
        }

        public ViewModelBase ExtensionViewModel
        {
            get { return _extensionViewModel; }
            set
            {
                _extensionViewModel = value;
                OnPropertyChanged("ExtensionViewModel");
            }
        }

        protected ConnectionViewModel(lanleLorContext lanleLorContext, 
                                      ViewModelPresenter presenter,
                                      IEventAggregator eventAggregator,
                                      IConnectionController connectionController,
                                      ISimulationMode simulationMode,
                                      IMessageBoxService messageBoxService,
                                      ConnectionWrapperViewModel connectionWrapperViewModel, 
                                      ReadWriteModeViewModel readWriteViewModel, 
                                      IExtensionsManager extensionsManager,
                                      HelpViewModel helpViewModel,
                                      MainWindowViewModel mainWindowViewModel)
        {
            _eventAggregator = eventAggregator;
            _readWriteViewModel = readWriteViewModel;
            _extensionsManager = extensionsManager;
            _helpViewModel = helpViewModel;
            _mainWindowViewModel = mainWindowViewModel;

            SimulationMode = simulationMode;
            MessageBoxService = messageBoxService;

            ConnectionController = connectionController;
            Presenter = presenter;
            this.lanleLorContext = lanleLorContext;
            ConnectionWrapperViewModel = connectionWrapperViewModel;

            // Handled on the publisher's thread, so the disconnect begins during the publish call
            // itself.
            eventAggregator.GetEvent<SilentDisconnectEvent>().Subscribe(SilentInternalDisconnect, ThreadOption.PublisherThread);
            ConnectionController.ConnectionClosed += ConnectionControllerConnectionClosed;
        }

        /// <summary>
        /// A connection closed by the controller disconnects without a question and asks for the
        /// view to change.
        /// </summary>
        private void ConnectionControllerConnectionClosed(object sender, Base.EventHandlers.ConnectionClosedEventArgs e)
        {
            DisconnectHandler(changeView: true, askBeforeDisconnecting: false);
        }

        /// <summary>
        /// Returns whether the disconnect went ahead. With askBeforeDisconnecting true the user
        /// must answer Yes, and a refusal returns false so the caller can stay. With false it
        /// disconnects without asking and always returns true.
        /// </summary>
        public bool DisconnectHandler(bool changeView, bool askBeforeDisconnecting = true)
        {
            if (askBeforeDisconnecting)
            {
                if (ConfirmDisconnect())
                {
                    InternalDisconnect(changeView, string.Empty);
                    return true;
                }

                return false;
            }
            
            SilentInternalDisconnect(changeView);
            return true;
        }

        /// <summary>
        /// The dialog defaults to No, so only an explicit Yes counts as consent and any other
        /// result is taken as refusal.
        /// </summary>
        protected bool ConfirmDisconnect()
        {
            return MessageBoxService.Show(LocalizableStrings.Instance.GetString("DisconnectionQuestion"), LocalizableStrings.Instance.GetString("DisconnectionString"),
                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes;
        }

        public void InternalDisconnect(bool changeView, string message)
        {
            InternalDisconnect(changeView, displayDisconnectingProgressBar: true, askUser: true, message: message);
        }

        public void SilentInternalDisconnect(bool changeView)
        {
            InternalDisconnect(changeView: false, displayDisconnectingProgressBar: true, askUser: false, message: string.Empty);
        }

        /// <summary>
        /// A non-empty message is shown first, then the busy indicator is raised on the calling
        /// thread. Closing the connection and publishing the events happen later, when the worker
        /// runs and completes.
        /// </summary>
        protected void InternalDisconnect(bool changeView, bool displayDisconnectingProgressBar, bool askUser, string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                MessageBoxService.ShowInformation(message, string.Empty, true);
            }
            
            if (displayDisconnectingProgressBar)
            {
                _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(isBusy: true);
            }

            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (sender, e) =>
            {
                // Closing only when IsConnected is true means a link that is already closed, as
                // when ConnectionClosed started this, is not closed a second time.
                if (ConnectionController.IsConnected)
                {
                    ConnectionController.CloseConnection();
                }
            };
            // RunWorkerCompleted is raised on the thread that started the worker when it has a
            // synchronization context, such as the WPF dispatcher, so the events below are
            // published from there.
            backgroundWorker.RunWorkerCompleted += (a, b) =>
            {
                if (displayDisconnectingProgressBar)
                {
                    _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(isBusy: false);
                }

                // Only one state event is published, chosen by the simulation mode at completion
                // time. Subscribers of the other event do not see this disconnect.
                if (SimulationMode.IsEnabled)
                {
                    _eventAggregator.GetEvent<SimulationConnectionStateChangedEvent>().Publish(false);
                }
                else
                {
                    _eventAggregator.GetEvent<FalconConnectionStateChanged>().Publish(false);
                }

                // Publishing null for both kinds of channel list lets ConnectionWrapperViewModel
                // drop its current list, whichever kind it holds.
                _eventAggregator.GetEvent<ChannelsListViewModelChangedEvent>().Publish(null);
                _eventAggregator.GetEvent<SimulationChannelsListViewModelChangedEvent>().Publish(null);

                backgroundWorker.Dispose();
            };
            backgroundWorker.RunWorkerAsync();

            // This runs right after the worker starts, so the view can change while the connection
            // is still closing. The askUser value is passed on to the presenter.
            if (changeView)
            {
                Presenter.Back(askUser);
            }
        }

        public void OnPluginClicked()
        {
            _readWriteViewModel.NotifyOnConfigurationButton();
        }

        public virtual void InputAction(PanelStates panelStates)
        {
            // ExtensionViewModel is null when no extension is loaded. The read-only mode is
            // switched on again at every entry to the panel.
            ExtensionViewModel = _extensionsManager.CurrentlyLoadedExtension?.ViewModel;
            ConnectionController.ReadOnlyMode(true);
        }

        public virtual void OutputAction()
        {}

        /// <summary>
        /// A null argument means ask before disconnecting. Otherwise the argument must be a bool
        /// that decides whether to ask, and any other type throws on the cast. The result tells the
        /// caller whether leaving may go on.
        /// </summary>
        public virtual bool BackAction(object args)
        {
            return args == null ? DisconnectHandler(changeView: false) : DisconnectHandler(changeView: false, askBeforeDisconnecting: (bool)args);
        }
    }
}
