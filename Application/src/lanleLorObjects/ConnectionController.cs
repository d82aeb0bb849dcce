/*
 * Manages the single device connection the tool holds open, and tracks what was learned about the
 * device. OpenConnection picks a stored configuration or the selected interface and opens it
 * through the communication layer. On success it reads the device's application object to fill
 * DeviceType and ApplicationVersion, raises ConnectionEstablished and starts the disconnect timer.
 * CloseConnection reverses this: it notifies and unloads the loaded extension, stops
 * communication, resets the device fields and then announces the close through an event and the
 * event aggregator. The selected connection name and the refresh rate are loaded from and saved to
 * the settings manager, and refresh rate changes are forwarded to the communication controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Autofac;
using lanleLor.Extensibility;
using lanleLor.Utils;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Knx.Falcon 	;
using Knx.Bus.Common;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.EventHandlers;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Base.Utilities;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Interfaces;
using ConnectionConfiguration = lanleLor.Base.ConnectionConfiguration;
using DeviceInfoProperty = lanleLor.Base.DeviceInfoProperty;
using DeviceProperty = lanleLor.Base.DeviceProperty;
using IRefreshService = lanleLor.Base.Interfaces.IRefreshService;
using ISettingsManager = lanleLor.Configuration.ISettingsManager;
using LocalizableStrings = lanleLor.Base.Localization.LocalizableStrings;
using OpenConnectionResult = lanleLor.Base.OpenConnectionResult;

namespace lanleLor.Application.lanleLorObjects
{
    public class ConnectionController : ViewModelBase, IConnectionController, INotifyPropertyChanged
    {
        private const byte DefaultObjectNumberWithDeviceType = 0x03;
        private const byte DefaultPropertyNumberWithDeviceType = 0x0D;

        private readonly IExtensionsManager _extensionsManager;
        private readonly ICommunication _communication;
        private readonly ISimulationMode _simulationMode;
        private readonly IConnectionsManagerService _connectionsManagerService;
        private readonly IUIPresenter _presenter;
        private readonly ISettingsManager _settingsManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IMessageBoxService _messageBox;
        private readonly IRefreshService _refreshService;
        private bool _isConnected;
        private string _selectedConnectionName;
        private bool _isSimulationModeOn;
        public event EventHandler<ConnectionEstablishedEventArgs>? ConnectionEstablished;

        public event EventHandler<ConnectionClosedEventArgs>? ConnectionClosed;
        
        public event EventHandler<bool> WriteModeEnabled;

        public event EventHandler SelectedChannelChanged;

        private int _selectedChannel;

        public string? DeviceAddress { get; set; }

        private bool _disposed;
        private readonly IConnectionDisconnectTimer _disconnectTimer;

        private readonly Logger _logger = Logger.GetLogger();
        private IConnectionInterface _connectionInterface;
        private readonly IDispatcherService _dispatcherService;

        public ConnectionController(IExtensionsManager extensionsManager,
          ICommunication communication,
          ISettingsManager settingsManager,
          IEventAggregator eventAggregator,
          IMessageBoxService messageBox,
          IConnectionDisconnectTimer connectionDisconnectTimer,
          IRefreshService refreshService,
          ISimulationMode simulationMode,
          IConnectionsManagerService connectionsManagerService,
          IUIPresenter presenter,
          IDispatcherService dispatcherService,
          ICommunicationController communicationController)
        {
            // InitializeSettings below reads _settingsManager and _refreshService, so both must be
            // assigned before it is called.
            _communication = communication;
            _extensionsManager = extensionsManager;
            _settingsManager = settingsManager;
            _eventAggregator = eventAggregator;
            _messageBox = messageBox;
            _refreshService = refreshService;
            _disconnectTimer = connectionDisconnectTimer;
            CommunicationController = communicationController;
            IsConnected = false;
            _simulationMode = simulationMode;
            _connectionsManagerService = connectionsManagerService;
            _presenter = presenter;
            _isSimulationModeOn = false;

            // This assigns SelectedConnectionName through its setter, which also writes the name
            // back to settings; IsConnected is false here, so no confirmation dialog can appear.
            InitializeSettings();

            _refreshService.Status = ConnectionState.Uninitialized;

            // A default name is used only when the settings gave none and a device access layer
            // exists.
            if (string.IsNullOrEmpty(SelectedConnectionName) && communication.DeviceAccess != null)
            {
                SelectedConnectionName = _connectionsManagerService.GetDefaultConnectionName();
            }

            // When the timer expires the user is informed first, then the connection is closed;
            // CloseConnection returns at once if it is already closed.
            void OnDisconnectTimerOnOnTimeout(object sender, EventArgs args)
            {
                _messageBox.ShowInformation(LocalizableStrings.Instance["ConnectionTimeout"],
                  string.Empty,
                  true);
                CloseConnection();
            }
            _disconnectTimer.OnTimeout += OnDisconnectTimerOnOnTimeout;

            // This is subscribed after InitializeSettings, so the rate loaded from settings during
            // construction is not pushed to CommunicationController here.
            void OnRefreshServiceOnRefreshRateChanged(object sender, EventArgs args)
            {
                RefreshRateChanged();
            }
            _refreshService.RefreshRateChanged += OnRefreshServiceOnRefreshRateChanged;
            // _dispatcherService is only used by CloseConnection, so assigning it last is enough
            // as long as no connection is opened during construction.
            _dispatcherService = dispatcherService;
            Write = new DelegateBasedCommand<string>(name => WritePropertyOfLoadedExtension(name, SelectedChannel, false));
            CommonWrite = new DelegateBasedCommand<string>(name => WritePropertyOfLoadedExtension(name, 0, true));
            _extensionsManager.ExtensionLoaded += OnExtensionLoaded;
        }

        /// <summary>
        /// A device with an application object gets its extension initialized after it is chosen,
        /// one without before; either way the extension's channel data then follows SelectedChannel.
        /// </summary>
        private void OnExtensionLoaded(object sender, IExtension extension)
        {
            if (extension == null)
                return;
            if (DeviceHasAnApplicationObject)
                extension.ExtensionInitialized += OnExtensionInitialized;
            else
                OnExtensionInitialized(extension, EventArgs.Empty);
        }

        private void OnExtensionInitialized(object sender, EventArgs e)
        {
            ((IExtension)sender).ExtensionInitialized -= OnExtensionInitialized;
            (sender as ExtensionBase)?.LifetimeScope?.ResolveOptional<DataExtension>()?.SubscribeTo(ref SelectedChannelChanged);
        }

        private void WritePropertyOfLoadedExtension(string propertyName, int channel, bool common)
        {
            var extension = _extensionsManager.CurrentlyLoadedExtension as ExtensionBase;
            var property = extension?.DeviceInfo?.Properties?.FirstOrDefault(p => p.Name == propertyName);
            if (property == null || extension.LifetimeScope == null)
            {
                _logger.LogWarning("Property {0} cannot be written: no loaded extension has it", propertyName);
                return;
            }

            IDictionary<string, object> writeData = common
              ? extension.LifetimeScope.Resolve<CommonData>().Write
              : extension.LifetimeScope.Resolve<DataExtension>().Data?.Write;
            if (writeData == null || !writeData.TryGetValue(propertyName, out var value))
            {
                _logger.LogWarning("Property {0} cannot be written: no value was set for it", propertyName);
                return;
            }
            // On the bus the value goes as the property's access mode says (the operation the
            // program's factories build, e.g. a request around it); the simulated device takes it
            // as it is.
            var operation = ConnectionMode == ConnectionMode.SimulationMode
              ? null
              : extension.LifetimeScope.ResolveOptional<IOperationFactoryManager>()?.GetOperation(
                  new lanleLor.Communication.Operations.OperationRequest(property, value), property.PropertiesAccessMode, extension.DeviceInfo, false, false);
            if (operation != null)
                operation.Execute(_communication.DeviceAccess, channel, 0);
            else
                _communication.DeviceAccess.WriteProperty(property, channel, value.ConvertToByteArray());
        }

        #region Private members

        private bool CheckIfConnectedDeviceHasAnApplicationObject()
        {
            // Object 0x04 is tried first; object 0x03 is read only if that fails, because ||
            // short-circuits. Whichever succeeds also fills DeviceType and ApplicationVersion.
            return CheckIfConnectedDeviceHasAnApplicationObject(0x04, DefaultPropertyNumberWithDeviceType)
              || CheckIfConnectedDeviceHasAnApplicationObject(DefaultObjectNumberWithDeviceType, DefaultPropertyNumberWithDeviceType);
        }

        private bool CheckIfConnectedDeviceHasAnApplicationObject(byte objectId, byte propertyId)
        {
            try
            {
                var property = new DeviceProperty("Application", objectId, propertyId, PropertyDataType.ShortCharBlock);
                byte[] responseData = _communication.DeviceAccess.ReadProperty(property, 1, 1);

                // Only a reply of exactly 5 bytes is accepted, since
                // InitializeBasicDeviceInformation reads indices 2 to 4.
                if (responseData == null || responseData.Length != 5)
                {
                    _logger.LogInfo($"Application doesn't have application object (Object number: {objectId})");
                    return false;
                }
                _logger.LogInfo($"Device has an application object (Object number: {objectId})");
                InitializeBasicDeviceInformation(responseData);
                return true;
            }
            catch (Exception)
            {
                _logger.LogInfo($"Application doesn't have application object (Object number: {objectId})");
                return false;
            }
        }

        private void InitializeBasicDeviceInformation(byte[] applicationObject)
        {
            // Bytes 2 and 3 form a big-endian value and byte 4 holds major and minor version
            // nibbles. For example, the bytes 0x12, 0x34, 0x25 give DeviceType 0x1234 (4660) and
            // version "2.5".
            DeviceType = (ushort)((applicationObject[2] << 8) + applicationObject[3]);
            ApplicationVersion = $"{applicationObject[4] >> 4}.{applicationObject[4] & 0xf}";
        }

        private bool TryToFindConfiguredConnection(string connectionInterfaceName,
          out ConnectionConfiguration connectionConfiguration)
        {
            // A null name means nothing to look up. A name that has no stored configuration also
            // returns false, and the caller then falls back to the interface object.
            if (connectionInterfaceName != null)
            {
                connectionConfiguration = _connectionsManagerService.GetConnectionConfiguration(connectionInterfaceName);
                return connectionConfiguration != null;
            }
            connectionConfiguration = null;
            return false;
        }

        #endregion

        #region Public members

        public OpenConnectionResult OpenConnection(string address, string connectionName = "")
        {
            // The simulation flag is read fresh on every open, and it sets both ConnectionMode and
            // the timer mode used further down.
            _isSimulationModeOn = _simulationMode.IsEnabled;

            ConnectionMode = _isSimulationModeOn
              ? ConnectionMode.SimulationMode
              : ConnectionMode.RealMode;

            OpenConnectionResult connectionResult;
            try
            {
                // An explicit connectionName overrides the currently selected interface's name; with
                // none selected (a simulated device needs none) there is no configuration to find.
                var interfaceName = string.IsNullOrEmpty(connectionName)
                  ? SelectedConnectionInterface?.Name
                  : connectionName;

                connectionResult = TryToFindConfiguredConnection(interfaceName, out var connectionConfiguration)
                  ? _communication.DeviceAccess.OpenConnection(connectionConfiguration, address)
                  : _communication.DeviceAccess.OpenConnection(SelectedConnectionInterface, address);
            }
            catch (ConnectorException exception)
            {
                // Connector failures keep their specific cause, converted to a mediation result.
                // Other exceptions below are reported as a general connection error. In both cases
                // the method returns without calling CloseNotCorrectlyOpenedConnection.
                var result = new OpenConnectionResult
                {
                    IsConnected = false,
                    ErrorMessage = exception.Message,
                    OpenConnectionRequesStatus = exception.Cause.Convert()
                };
                return result;
            }
            catch (Exception exception)
            {
                var result = new OpenConnectionResult
                {
                    IsConnected = false,
                    ErrorMessage = exception.Message,
                    OpenConnectionRequesStatus = MediationResult.ConnectionGeneralError
                };
                return result;
            }

            // A reply that reports failure may still leave a half-open connection in the access
            // layer, so it is closed before the result is returned.
            if (!connectionResult.IsConnected)
            {
                CloseNotCorrectlyOpenedConnection();
                return connectionResult;
            }

            IsConnected = true;
            // This must run before the event is raised, because it fills DeviceType and
            // ApplicationVersion, which the event arguments carry.
            DeviceHasAnApplicationObject = CheckIfConnectedDeviceHasAnApplicationObject();
            DeviceAddress = address;

            ConnectionEstablished?.Invoke(this, new ConnectionEstablishedEventArgs(address,
              DeviceType,
              ApplicationVersion,
              DeviceHasAnApplicationObject));

            // The timer is only started after a successful open, and CloseConnection stops it.
            _disconnectTimer.StartDisconnectTimer(_isSimulationModeOn);
            return connectionResult;
        }

        public void CloseConnection()
        {
            // The guard makes repeated calls from the timeout, Dispose or the UI do nothing once
            // the connection is closed.
            if (!IsConnected)
            {
                return;
            }
            // The extension is captured once, so the same instance receives OnDisconnect before
            // communication stops and Unload afterwards.
            IExtension? extension = _extensionsManager.CurrentlyLoadedExtension;
            extension?.OnDisconnect();
            _isSimulationModeOn = false;
            ApplicationVersion = string.Empty;
            DeviceType = 0;
            CommunicationController.Stop();
            _communication.DeviceAccess?.CloseConnection();

            if (extension != null)
            {
                // Unload runs through the dispatcher service at Normal priority instead of
                // directly on the calling thread.
                _dispatcherService.Invoke(() => { extension.Unload(_eventAggregator); }, DispatcherPriority.Normal);
            }

            // If a panel was loading for this connection, the presenter steps back without taking
            // any further action.
            if (_presenter.CurrentState == PanelStates.Loading)
            {
                _presenter.Back(false);
            }

            IsConnected = false;
            _refreshService.Status = ConnectionState.Uninitialized;
            _disconnectTimer.StopDisconnectTimer();
            
            // Subscribers are only notified after every piece of state has been reset, so they see
            // IsConnected false and DeviceType 0.
            InvokeEvent(ConnectionClosed, new ConnectionClosedEventArgs());
            _eventAggregator.GetEvent<DisconnectEvent>().Publish(new DisconnectEventArgs(false, string.Empty));
            _extensionsManager.UnloadCurrentlyLoadedExtension();
        }

        public void CloseNotCorrectlyOpenedConnection()
        {
            // No IsConnected check or state reset happens here; only the access layer's connection
            // is closed.
            _communication.DeviceAccess.CloseConnection();
        }
        
        public void ReadOnlyMode(bool enable)
        {
            if (enable)
            {
                _logger.LogInfo("Changing mode to read only");
            }
            else
            {
                _logger.LogInfo("Changing mode to read and write");
            }

            // Aggregator subscribers receive the read-only flag itself, while WriteModeEnabled
            // receives its inverse; for example, enable = true publishes true and raises false.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Publish(enable);
            WriteModeEnabled?.Invoke(this, !enable);
        }

        /// <inheritdoc cref="IConnectionController.ConnectionMode"/>
        public ConnectionMode ConnectionMode { get; private set; }

        public ICommunicationController CommunicationController { get; }

        /// <summary>
        /// Writes the named property of the loaded extension's device on the selected channel,
        /// with the value the extension's view put under that name in the channel's write data.
        /// </summary>
        public ICommand Write { get; }

        /// <summary>
        /// The same for a property that belongs to no channel, with the value from the common
        /// write data.
        /// </summary>
        public ICommand CommonWrite { get; }

        /// <summary>
        /// Raises SelectedChannelChanged, whose handlers read the channel from this controller.
        /// </summary>
        public int SelectedChannel
        {
            get => _selectedChannel;
            set
            {
                _selectedChannel = value;
                OnPropertyChanged();
                SelectedChannelChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Closes the connection at once and tells the user why.
        /// </summary>
        public void ForceImmediateDisconnection(string message)
        {
            CloseConnection();
            _eventAggregator.GetEvent<ShowErrorEvent>().Publish(message);
        }

        public void ChangeCommunicationMedium()
        {
            // This only asks for confirmation. Answering No cancels, and answering Yes shows the
            // medium panel without closing the connection here.
            if (IsConnected)
            {
                var result = _messageBox.Show(LocalizableStrings.Instance.GetString("OpeningConnectionManagerQuestion"),
                  LocalizableStrings.Instance.GetString("DisconnectionString"),
                  MessageBoxButton.YesNo,
                  MessageBoxImage.Question);

                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }

            _presenter.Show(PanelStates.CommunicationMedium);
        }

        #endregion

        #region Private methods

        private void InitializeSettings()
        {
            try
            {
                // Both reads share one try block. If the name read throws, the rate is left
                // unchanged. If the rate text is missing or not numeric, the conversion throws
                // after the name has already been set. Either failure is only logged.
                SelectedConnectionName = _settingsManager.GetValue<string>("Selected connection name",
                  false);
                _refreshService.RefreshRate = (int)Convert.ChangeType(
                  _settingsManager.GetValue<string>("Telegrams per second", false),
                  typeof(int));
                _logger.LogInfo("Refresh rate has been set to {0}", _refreshService.RefreshRate);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to load settings");
            }
        }

        /// <summary>
        /// The handler is called only when at least one subscriber exists.
        /// </summary>
        protected void InvokeEvent<T>(EventHandler<T> eventHandler, T args)
          where T : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(this, args);
            }
        }

        #endregion

        #region Public methods

        public static string Render(DeviceInfoProperty property)
        {
            // For example, a property named "Serial" on object "Device" (0) with property
            // "SerialNumber" (11) renders as "Serial  Obj: Device (0),  Prop: SerialNumber (11)".
            return
              $"{property.Name}  Obj: {property.ObjectName} ({property.ObjectId}),  Prop: {property.PropertyName} ({property.PropertyId})";
        }

        #endregion

        #region Public properties

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                // The change notification is raised even when the value is unchanged.
                _isConnected = value;
                OnPropertyChanged();
            }
        }

        public string? SelectedConnectionName
        {
            get => _selectedConnectionName;
            set
            {
                // Assigning the same name again does nothing, so it never prompts and never
                // rewrites settings.
                if (_selectedConnectionName != value)
                {
                    CancellableChangeSelectedConnectionName(value);
                }
            }
        }

        private void CancellableChangeSelectedConnectionName(string value)
        {
            var origValue = _selectedConnectionName;
            // The new name is stored before the user answers, so bindings read the new value while
            // the dialog is open.
            _selectedConnectionName = value;
            if (IsConnected)
            {
                var result = _messageBox.Show(LocalizableStrings.Instance.GetString("OpeningConnectionManagerQuestion"),
                  LocalizableStrings.Instance.GetString("DisconnectionString"),
                  MessageBoxButton.YesNo,
                  MessageBoxImage.Question);

                if (result == MessageBoxResult.No)
                {
                    // On No, the old name is restored later at ContextIdle priority, after the
                    // current dispatcher work has run, and a change notification is raised so the
                    // bound control picks up the reverted value. Settings are not written in this
                    // case.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                      {
                          _selectedConnectionName = origValue;
                          OnPropertyChanged("SelectedConnectionName");
                      }),
                      DispatcherPriority.ContextIdle,
                      null);
                    return;
                }
            }
            _logger.LogInfo("Changing selected connection to {0}", value);
            // The name is saved only when there is no open connection or the user agreed to change
            // it.
            _settingsManager.SetValue("Selected connection name", value, false);
            OnPropertyChanged(nameof(SelectedConnectionName));
        }

        public ushort DeviceType { get; private set; }

        public string ApplicationVersion { get; private set; }

        public bool DeviceHasAnApplicationObject { get; private set; }

        /// <summary>
        /// Selected connection to open.
        /// </summary>
        public IConnectionInterface SelectedConnectionInterface
        {
            get => _connectionInterface;
            set
            {
                _connectionInterface = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region IDisposable members

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set first, so a second Dispose or a later finalizer does nothing. Only an
        /// explicit Dispose closes an open connection; the finalizer path does not touch other
        /// objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
                if (disposing && IsConnected)
                {
                    CloseConnection();
                }
            }
        }

        ~ConnectionController()
        {
            Dispose(false);
        }

        #endregion
        #region Other

        private void RefreshRateChanged()
        {
            // This handler is subscribed in the constructor and runs each time the refresh
            // service's rate is set, even to the same value.
            CommunicationController.RefreshRate = _refreshService.RefreshRate;
        }
        #endregion

        public void RefreshProperties()
        {
            CommunicationController.StartAutomaticMode();
        }

        public void RestoreSettings()
        {
            // Unlike InitializeSettings, this reads through the indexer and has no try block, so a
            // rate that is not numeric throws to the caller.
            DeviceAddress = _settingsManager["Selected address", false];
            // The RefreshRate setter raises RefreshRateChanged, which copies the rate to
            // CommunicationController.
            _refreshService.RefreshRate = int.Parse(_settingsManager["Telegrams per second", false]);
        }
        
        public IEnumerable<string> ScanForAvailableDevices()
        {
            // The scan uses the currently selected interface and blocks the caller until it
            // finishes.
            return _connectionsManagerService.ScanAddresses(SelectedConnectionInterface);
        }

        public Task<IEnumerable<string>> ScanForAvailableDevicesAsync()
        {
            // The same scan runs on the thread pool, and the interface is read when the task runs
            // rather than when it is created.
            return Task.Run<IEnumerable<string>>(() => _connectionsManagerService.ScanAddresses(SelectedConnectionInterface));
        }
    }
}
