/*
 * Base for connection tabs where the user enters a device address and then connects to it or
 * master-resets it through the currently selected connection interface. Connect runs the mediator
 * on a pool thread with the application culture and shows a busy indicator around the attempt. On
 * success it records the address with the loaded extension's device name and shows that
 * extension's panel; on failure it publishes a localized error. Subclasses supply SelectedAddress
 * and ShowPanel, and may override the two address hooks, which are called on the dispatcher.
 */
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace lanleLor.Application.ViewModels.Connection
{
    public abstract class ConnectionSetupViewModelBase : TabViewModelBase, IConnectionSetupViewModel
    {
        private Visibility _masterResetVisibility;

        protected readonly IUIPresenter UiPresenter;
        protected readonly IEventAggregator EventAggregator;
        protected readonly IRefreshService RefreshService;
        private readonly IDispatcherService _dispatcherService;
        private readonly ICultureInformationProvider _cultureInformationProvider;
        private readonly IDeviceAccess _deviceAccess;
        private readonly IConnectionAndExtensionMediator _mediator;
        /// <summary>
        /// Read by both Connect and MasterReset at the moment they run. Subclasses decide where it
        /// is stored.
        /// </summary>
        public abstract string SelectedAddress { get; set; }

        public ICommand Connect
        {
            get;
            private set;
        }

        public ICommand Cancel
        {
            get;
            private set;
        }

        public ICommand MasterReset
        {
            get;
            private set;
        }

        /// <summary>
        /// The setter is protected, so only subclasses decide when the reset command is shown.
        /// </summary>
        public Visibility MasterResetVisibility
        {
            get { return _masterResetVisibility; }
            protected set
            {
                _masterResetVisibility = value;
                OnPropertyChanged(nameof(MasterResetVisibility));
            }
        }

        public IConnectionController ConnectionController
        {
            get;
            private set;
        }

        protected ConnectionSetupViewModelBase(IConnectionAndExtensionMediator connectionAndExtensionMediator,
            IUIPresenter uiPresenter, IEventAggregator eventAggregator, IRefreshService refreshService,
            IConnectionController connectionController, IDispatcherService dispatcherService, 
            ICultureInformationProvider cultureInformationProvider, IDeviceAccess deviceAccess)
        {
            _mediator = connectionAndExtensionMediator;
            _cultureInformationProvider = cultureInformationProvider;
            EventAggregator = eventAggregator;
            UiPresenter = uiPresenter;
            RefreshService = refreshService;
            ConnectionController = connectionController;
            _dispatcherService = dispatcherService;
            _deviceAccess = deviceAccess;

            InitializeCommands();
        }

        private void InitializeCommands()
        {
            Connect = new DelegateBasedCommand(InternalConnect);
            Cancel = new DelegateBasedCommand(() => UiPresenter.Show(PanelStates.MainMenu));
            // The command is disabled while the reset runs, so a second click cannot start another
            // one. A failure is logged with the address, and the finally block always re-enables
            // the command.
            MasterReset = new DelegateBasedCommand(async () =>
                {
                    try
                    {
                        var command = ((DelegateBasedCommand) MasterReset);
                        command.CanExecuteFlag = false;
                        var duration = await _deviceAccess.MasterResetAsync(ConnectionController.SelectedConnectionInterface, SelectedAddress);
                        Logger.GetLogger().LogInfo(string.Format("Performed master reset on {0}, duration: {1}", SelectedAddress, duration));
                    }
                    catch (Exception e)
                    {
                        Logger.GetLogger().LogError(e, $"Failed to perform master reset on {SelectedAddress}. Reason: {e.Message}");
                    }
                    finally
                    {
                        var command = ((DelegateBasedCommand)MasterReset);
                        command.CanExecuteFlag = true;
                    }
                });
        }
        
        /// <summary>
        /// Uses the result's enum name as the key for the localized text and fills {0} with
        /// deviceAddress. If formatting throws, the unformatted text is kept. An empty text or a
        /// failed lookup falls back to the enum name itself.
        /// </summary>
        private string Render(MediationResult mediationResult, string deviceAddress)
        {
            try
            {
                var message = lanleLor.Base.Localization.LocalizableStrings.Instance[mediationResult.ToString()];
                try
                {
                    message = string.Format(message, deviceAddress);
                }
                catch
                {
                    // ignored
                }

                if (string.IsNullOrEmpty(message))
                {
                    return mediationResult.ToString();
                }

                return message;
            }
            catch (Exception)
            {
                return mediationResult.ToString();
            }
        }

        /// <summary>
        /// Whether connecting goes through the selected connection interface; a simulated device
        /// needs none.
        /// </summary>
        protected virtual bool NeedsConnectionInterface => true;

        /// <summary>
        /// Does nothing, and shows nothing, when no connection interface is selected and one is
        /// needed.
        /// </summary>
        protected virtual async void InternalConnect()
        {
            if (NeedsConnectionInterface && ConnectionController.SelectedConnectionInterface == null)
            {
                return;
            }

            var connectionResult = await Task.Run(async () =>
            {
                // Gives the pool thread the application's culture before it logs and mediates.
                Thread.CurrentThread.CurrentCulture = _cultureInformationProvider.GetCurrentCultureInfo();
                Logger.GetLogger().LogDebug(null,  string.Format("Connection Task started with culture: {0}", Thread.CurrentThread.CurrentCulture));
                // Switched on inside the task and switched off at the end of this method on both
                // the success and error branches.
                EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
                    
                // The hook runs on the UI thread with the address as entered, before mediation
                // starts.
                _dispatcherService.Invoke(() =>
                    {
                        AddPossibleValues(SelectedAddress);
                    });
                try
                {
                    return await _mediator.MediateConnectionAndExtension(SelectedAddress);
                }
                catch (Exception e)
                {
                    Logger.GetLogger().LogError(e, $"Error when establishing connection to {SelectedAddress}. Message: {e.Message}");
                    // Any exception becomes UnknownError, so the code below always receives a
                    // result to branch on.
                    return new MediationResultWithDescription(MediationResult.UnknownError, string.Empty);
                }
                finally
                {
                    Logger.GetLogger().LogDebug(null, "Connection Task ended");
                }
            });

            // The device name is taken from the branding data of the extension the mediator has
            // just loaded. That name is recorded before the panel is shown and the status is set
            // to Connected.
            if (connectionResult.MediationResult == MediationResult.Success) 
            {
                _dispatcherService.Invoke(() =>
                {
                    AddKnownValues(SelectedAddress, _mediator.ExtensionsManager.CurrentlyLoadedExtension.DeviceBrandingData.DeviceName);
                });
                ShowPanel(_mediator.ExtensionsManager.CurrentlyLoadedExtension);
                RefreshService.Status = ConnectionState.Connected;
            }
            else
            {
                EventAggregator.GetEvent<ShowErrorEvent>().Publish(Render(connectionResult.MediationResult, SelectedAddress));
                RefreshService.Status = ConnectionState.Error;
            }
            EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
        }

        protected abstract void ShowPanel(IExtension extension);

        /// <summary>
        /// Empty by default. It lets subclasses record an address before each attempt, and
        /// AddKnownValues records it after success together with the device name.
        /// </summary>
        protected virtual void AddPossibleValues(string value)
        {
            
        }

        protected virtual void AddKnownValues(string value, string device = "")
        {
            
        }
    }
}
