/*
 * Edit model for one saved connection. It wraps a ConnectionConfiguration, exposes its name and
 * type, and hands type-specific settings, validation and device discovery to a child view model
 * built for the current ConnectionType. Changing Type resets the parameters, swaps in a new child
 * and starts discovery, and becoming selected also starts discovery. Validation combines a name
 * check, which needs the parent's list for uniqueness, with the child's per-column errors and
 * passes every refresh up to the parent. A connection test runs the device-access check on a pool
 * thread and shows the returned bus state.
 */
using lanleLor.Base;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Knx.Falcon;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Interfaces;

namespace lanleLor.Application.ViewModels.Connection
{
    using ConnectionParameters = lanleLor.Communication.ConnectionConfigurationExtensions;
    using Localization = Localization.LocalizableStrings;

    public class ConnectionConfigurationViewModel : ViewModelBase, IDataErrorInfo, IValidable
    {
        private readonly IConnectionsManagerService _connectionsManagerService;
        private Configuration.IConnectionConfigurationViewModel _connectionConfigurationViewModel;
        private bool _isSelected;
        private readonly IDeviceAccess _deviceAccess;
        /// <summary>
        /// Keeps its default until a test runs, and each test resets it to NoExecuted before
        /// starting.
        /// </summary>
        private ConnectionTestResult _connectionTestResult;
        private string _connectionTestDetails = string.Empty;

        public ICommand TestConnection
        {
            get;
            private set;
        }

        public ConnectionTestResult ConnectionTestResult
        {
            get { return _connectionTestResult; }
            private set
            {
                _connectionTestResult = value;
                OnPropertyChanged(nameof(ConnectionTestResult));
            }
        }

        public string ConnectionTestDetails
        {
            get { return _connectionTestDetails; }
            private set 
            {
                _connectionTestDetails = value;
                OnPropertyChanged(nameof(ConnectionTestDetails));
            }
        }

        public ConnectionConfigurationViewModel(ConnectionConfiguration connectionConfiguration, 
            ConnectionsManagerViewModel parent, IConnectionsManagerService connectionsManagerService,
            IDeviceAccess deviceAccess)
        {
            ConnectionConfiguration = connectionConfiguration;
            Parent = parent;
            _connectionsManagerService = connectionsManagerService;
            _deviceAccess = deviceAccess;
            // Assigning the child already triggers RefreshValidation, which calls
            // Parent.RefreshValidation. The parent must therefore be usable while this instance is
            // still being built.
            CurrentConnectionConfigurationViewModel = CreateConnectionConfigurationViewModel(ConnectionConfiguration.Type);
            RefreshConnections = new DelegateBasedCommand(DiscoverAvailableDevices);
            TestConnection = new DelegateBasedCommand(async () =>
                {
                    await TestConnectionLogic();
                });
        }

        public Configuration.IConnectionConfigurationViewModel CurrentConnectionConfigurationViewModel
        {
            get { return _connectionConfigurationViewModel; }
            private set 
            {
                _connectionConfigurationViewModel = value;
                OnPropertyChanged(nameof(CurrentConnectionConfigurationViewModel));
                RefreshValidation();
            }
        }

        public ICommand RefreshConnections
        {
            get;
            private set;
        }

        /// <summary>
        /// Only a true value starts discovery. Setting false just stores the flag, and neither
        /// value raises a change notification.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                ChangeSelectionState();
            }
        }

        public string Name
        {
            get { return ConnectionConfiguration.Name; }
            set
            {
                ConnectionConfiguration.Name = value;
                OnPropertyChanged(nameof(Name));
                RefreshValidation();
            }
        }

        public ConnectionType Type
        {
            get { return ConnectionConfiguration.Type; }
            // The new type is stored first, then ResetConnectionParams runs on the old child, then
            // a child for the new type replaces it. Discovery runs on that new child before Type
            // is announced.
            set
            {
                ConnectionConfiguration.Type = value;
                ResetConnectionParams();
                CurrentConnectionConfigurationViewModel = CreateConnectionConfigurationViewModel(ConnectionConfiguration.Type);
                DiscoverAvailableDevices();
                OnPropertyChanged(nameof(Type));
            }
        }

        private void ResetConnectionParams()
        {
            CurrentConnectionConfigurationViewModel.ResetConnectionParams();
        }

        public ConnectionsManagerViewModel Parent { get; private set; }

        public ConnectionConfiguration ConnectionConfiguration { get; private set; }

        /// <summary>
        /// Lists every enum value, and each one needs a case in
        /// CreateConnectionConfigurationViewModel; otherwise choosing it throws.
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                return Enum.GetValues(typeof(ConnectionType)).Cast<ConnectionType>();
            }
        }

        #region Validation
        public bool HasValidationErrors
        {
            get
            {
                return !string.IsNullOrEmpty(this["Name"]) || CurrentConnectionConfigurationViewModel.HasValidationErrors;
            }
        }

        /// <summary>
        /// Column "Name" is checked here and every other column is forwarded to the child. A null
        /// or empty child result comes back as an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    return ValidateName();
                }

                var ccvmValidation = CurrentConnectionConfigurationViewModel[columnName];
                if (!string.IsNullOrEmpty(ccvmValidation))
                {
                    return ccvmValidation;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The count includes this item, so a count of 1 means unique. Example: with three
        /// connections, two of them named "A", both "A" items get the not-unique message. The ==
        /// comparison is case-sensitive, so "A" and "a" both pass.
        /// </summary>
        private string ValidateName()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return (string)Localization.Messages["NameEmptyValidation"];
            }
            var countWithTheSameName = Parent.Connections.Count(model => model.Name == Name);
            if (countWithTheSameName <= 1)
            {
                return string.Empty;
            }
            return (string)Localization.Messages["ConnectionNameNotUniqueValidation"];
        }

        /// <summary>
        /// Always null, so errors are reported only per column through the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Announces HasValidationErrors and Error, then asks the parent to re-check as well.
        /// </summary>
        public void RefreshValidation()
        {
            OnPropertyChanged(nameof(HasValidationErrors));
            OnPropertyChanged(nameof(Error));
            Parent.RefreshValidation();
        }

        #endregion

        /// <summary>
        /// Disables the test command, clears the previous result, and runs the test on a pool
        /// thread with parameters built from ConnectionConfiguration. Only a returned state of
        /// BusConnectionState.Closed counts as passed; any other state fails, and its name becomes
        /// the details. On an exception it only logs, so the result stays NoExecuted with empty
        /// details, and the finally block always re-enables the command.
        /// </summary>
        private async Task TestConnectionLogic()
        {
            try
            {
                // The cast holds because the constructor always assigns a DelegateBasedCommand.
                var command = (DelegateBasedCommand)TestConnection;
                command.CanExecuteFlag = false;
                ConnectionTestResult = ConnectionTestResult.NoExecuted;
                ConnectionTestDetails = string.Empty;
                var state = await Task.Run(() => _deviceAccess.TestConnection(ConnectionParameters.GetConnectorParameters(ConnectionConfiguration)));

                if (state == BusConnectionState.Closed)
                {
                    ConnectionTestResult = ConnectionTestResult.Passed;
                }
                else
                {
                    ConnectionTestResult = ConnectionTestResult.Failed;
                }

                ConnectionTestDetails = state.ToString();
            }
            catch (Exception e)
            {
                Logger.GetLogger().LogError(e,  $"Failed to execute connection test. Reason: {e.Message}");
            }
            finally
            {
                var command = (DelegateBasedCommand) TestConnection;
                command.CanExecuteFlag = true;
            }
        }

        private void DiscoverAvailableDevices()
        {
            CurrentConnectionConfigurationViewModel.DiscoverAvailableDevices();
        }

        private void ChangeSelectionState()
        {
            if (_isSelected)
            {
                CurrentConnectionConfigurationViewModel.DiscoverAvailableDevices();
            }
        }

        /// <summary>
        /// The routing child receives no manager service, unlike the tunnelling and USB children.
        /// Any other value throws an ArgumentException that names it.
        /// </summary>
        private Configuration.IConnectionConfigurationViewModel CreateConnectionConfigurationViewModel(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.IpTunneling:
                    return new Configuration.IpTunnellingConnectionConfigurationViewModel(ConnectionConfiguration, _connectionsManagerService, this);

                case ConnectionType.IPRouting:
                    return new Configuration.IpRoutingConnectionConfigurationViewModel(ConnectionConfiguration, this);

                case ConnectionType.USB:
                    return new Configuration.UsbConnectionConfigurationViewModel(ConnectionConfiguration, _connectionsManagerService, this);
                    
                default:
                    throw new ArgumentException(string.Format("Invalid connection type ({0})", connectionType));
            }
        }
    }
}
