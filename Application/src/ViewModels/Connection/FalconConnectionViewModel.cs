/*
 * Concrete connection view model for the live bus link. On top of the base disconnect handling, it
 * shows notices when the link is lost or restored and sets the refresh service status to match. It
 * also forwards the panel navigation calls to the view model of the currently loaded extension. A
 * forced disconnect path, guarded by a flag that is reset each time the panel is entered, closes
 * the link with a lost-connection message and returns to connection setup.
 */
using System;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using lanleLor.Application.ViewModels.MainWindow;
using lanleLor.Application.Presenter;

namespace lanleLor.Application.ViewModels.Connection
{
    public class FalconConnectionViewModel : ConnectionViewModel
    {
        private readonly IRefreshService _refreshService;
        /// <summary>
        /// Set once a forced disconnect starts, so repeated lost-connection signals run it only
        /// once. Cleared in InputAction so that the next session can force a disconnect again.
        /// </summary>
        private bool _forcingDisconnection;

        public FalconConnectionViewModel(lanleLorContext lanleLorContext,
                                         IRefreshService refreshService,
                                         ViewModelPresenter presenter,
                                         IEventAggregator eventAggregator,
                                         IConnectionController connectionController,
                                         ISimulationMode simulationMode,
                                         IMessageBoxService messageBoxService,
                                         MainWindowViewModel mainWindowViewModel,
                                         ConnectionWrapperViewModel connectionWrapperViewModel,
                                         IExtensionsManager extensionsManager,
                                         ReadWriteModeViewModel readWriteViewModel,
                                         HelpViewModel helpViewModel) : base(lanleLorContext, 
                                                                             presenter,
                                                                             eventAggregator,
                                                                             connectionController,
                                                                             simulationMode,
                                                                             messageBoxService,
                                                                             connectionWrapperViewModel, 
                                                                             readWriteViewModel,
                                                                             extensionsManager, 
                                                                             helpViewModel,
                                                                             mainWindowViewModel)
        {
            _refreshService = refreshService;

            // Both subscriptions run on the UI thread and are kept alive by a strong reference
            // (the true argument). Their filters make them do nothing while simulation mode is
            // enabled at the time of publishing.
            eventAggregator.GetEvent<ConnectionLostEvent>().Subscribe(InternalNotifyOnConnectionLost, ThreadOption.UIThread, true, p => !SimulationMode.IsEnabled);
            eventAggregator.GetEvent<ConnectionRestoredEvent>().Subscribe(InternalNotifyOnConnectionRestored, ThreadOption.UIThread, true, p => !SimulationMode.IsEnabled);
        }

        void ConnectionWrapperConnectionEstablished(object sender, Base.EventHandlers.ConnectionEstablishedEventArgs e)
        {
        }

        void DeviceAccessConnectionClosedEvent(object sender, Base.EventHandlers.ConnectionClosedEventArgs e)
        {
            InternalForcedDisconnectOnConnectionLost();
        }

        protected void InternalForcedDisconnectOnConnectionLost()
        { 
            if (_forcingDisconnection)
            {
                return;
            }

            _forcingDisconnection = true;
            // No progress bar and no navigation back happen here. The setup panel is shown
            // directly instead, right after the close has started on the worker.
            InternalDisconnect(changeView: false, displayDisconnectingProgressBar: false, askUser: false, message: "Connection has been lost.");
            Presenter.Show(PanelStates.ConnectionSetup);
        }

        /// <summary>
        /// Shows the localized notice and then marks the refresh service Inactive. The bool payload
        /// affects neither step.
        /// </summary>
        protected void InternalNotifyOnConnectionLost(bool changeView)
        {
            MessageBoxService.ShowInformation(LocalizableStrings.Instance.GetString("ConnectionLostNotification"), "", true);
            _refreshService.Status = ConnectionState.Inactive;
        }

        /// <summary>
        /// Mirrors the lost case: it shows the localized notice and then marks the refresh service
        /// Active.
        /// </summary>
        protected void InternalNotifyOnConnectionRestored(bool changeView)
        {
            MessageBoxService.ShowInformation(LocalizableStrings.Instance.GetString("ConnectionRestoredNotification"), "", true);
            _refreshService.Status = ConnectionState.Active;
        }

        public override void InputAction(PanelStates panelStates)
        {
            // The base runs first, so ExtensionViewModel and read-only mode are set before the
            // flag is reset and the stored settings are restored.
            base.InputAction(panelStates);
            _forcingDisconnection = false;
            ConnectionController.RestoreSettings();
        }

        public override void OutputAction()
        {
            // Leaving the panel maps to OnBack on the extension, while OnEnter and OnLeave below
            // pass straight through. All three do nothing when no extension is loaded.
            ExtensionViewModel?.OnBack();
        }

        public override void OnEnter()
        {
            ExtensionViewModel?.OnEnter();
        }

        public override void OnLeave()
        {
            ExtensionViewModel?.OnLeave();
        }
    }
}
