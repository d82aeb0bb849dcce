/*
 * Keeps an in-memory copy of the saved bus connections for editing and writes it back only on
 * Save. InputAction rebuilds the list from IConnectionsManagerService every time the panel is
 * entered, so edits left unsaved on an earlier visit are dropped. While loading, it restores the
 * stored selection with selection notifications switched off. After that, picking a connection
 * marks both the row and its configuration as selected and reports the configuration to
 * ISelectedConnectionManager. Save and Cancel both navigate back and publish
 * ConnectionListUpdatedEvent, with true only when the connections were saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using lanleLor.Application.Localization;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Interfaces;
using lanleLor.GUI.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels.Connection
{
    public class ConnectionsManagerViewModel : ViewModelBase, IViewModelState
    {
        private readonly IUIPresenter _presenter;
        private readonly IEventAggregator _eventAggregator;
        private readonly IConnectionsManagerService _connectionsManagerService;
        private readonly ISelectedConnectionManager _selectedConnectionManager;
        private readonly IDeviceAccess _deviceAccess;
        private ConnectionConfigurationViewModel _selectedConnection;
        /// <summary>
        /// Stays false until the first InputAction has finished, so any selection made before then
        /// is not passed to ISelectedConnectionManager.
        /// </summary>
        private bool _notifyConnectionSelectionChange;

        public System.Windows.Input.ICommand Save { get; private set; }
        public System.Windows.Input.ICommand Cancel { get; private set; }
        public System.Windows.Input.ICommand AddNewConnection { get; private set; }
        public System.Windows.Input.ICommand DeleteConnection { get; private set; }
        public System.Windows.Input.ICommand OrderConnections { get; }
        /// <summary>
        /// Wraps Connections so that ConnectionsView can be sorted without reordering the
        /// collection itself.
        /// </summary>
        private CollectionViewSource ConnectionsViewPrivate { get; }
        public ICollectionView ConnectionsView { get; }
        public ObservableCollection<ConnectionConfigurationViewModel> Connections { get; set; }

        public ConnectionConfigurationViewModel SelectedConnection
        {
            get => _selectedConnection;
            set
            {
                // The previous row and its configuration are unmarked first, so at most one
                // connection carries the selected flags.
                if (_selectedConnection != null)
                {
                    _selectedConnection.IsSelected = false;
                    _selectedConnection.ConnectionConfiguration.IsSelected = false;
                }

                _selectedConnection = value;

                if (_selectedConnection != null)
                {
                    _selectedConnection.IsSelected = true;
                    _selectedConnection.ConnectionConfiguration.IsSelected = true;
                }

                // A null selection is never forwarded; clearing the selection only unmarks the
                // previous connection.
                if (_notifyConnectionSelectionChange && value != null)
                    _selectedConnectionManager.SelectConnection(value.ConnectionConfiguration);

                OnPropertyChanged(nameof(SelectedConnection));
            }
        }

        /// <summary>
        /// Computed on every read, and collection changes do not raise its notification, so it is
        /// raised explicitly after adding and through RefreshValidation.
        /// </summary>
        public bool HasValidationErrors => Connections.Any(model => model.HasValidationErrors);

        public ConnectionsManagerViewModel(IUIPresenter presenter, IEventAggregator eventAggregator, IConnectionsManagerService connectionsManagerService, ISelectedConnectionManager selectedConnectionManager, IDeviceAccess deviceAccess)
        {
            _presenter = presenter;
            _eventAggregator = eventAggregator;
            _connectionsManagerService = connectionsManagerService;
            _selectedConnectionManager = selectedConnectionManager;
            _deviceAccess = deviceAccess;

            SetupCommands();

            Connections = new ObservableCollection<ConnectionConfigurationViewModel>();
            ConnectionsViewPrivate = new CollectionViewSource
            {
                Source = Connections
            };
            ConnectionsView = ConnectionsViewPrivate.View;
            OrderConnections = new DelegateBasedCommand<ListSortDirection>(sortDirection =>
            {
                // Clearing first keeps a single Name sort active, so switching from ascending to
                // descending replaces the sort rather than stacking it.
                ConnectionsView.SortDescriptions.Clear();
                ConnectionsView.SortDescriptions.Add(new SortDescription { Direction = sortDirection, PropertyName = "Name" });
                this.ConnectionsView.Refresh();
            }
            );
        }

        public void AddNewConnectionAction()
        {
            // Builds the name from the localized NewConnection text so that it differs from the
            // name of every existing connection.
            string connectionName = UniqueNameGenerator.GenerateUniqueName(LocalizableStrings.Messages["NewConnection"], Connections.Select(c => c.Name));
            var viewModel = CreateViewModelForConnection(new ConnectionConfiguration { Type = ConnectionType.BusCouplerTest, Name = connectionName });
            Connections.Add(viewModel);
            // Once InputAction has run, selecting the new row also reports it to
            // ISelectedConnectionManager.
            SelectedConnection = viewModel;

            OnPropertyChanged(nameof(HasValidationErrors));
        }

        public void DeleteConnectionAction()
        {
            // Nothing is removed when no connection is selected.
            if (SelectedConnection == null)
                return;

            Connections.Remove(SelectedConnection);
        }

        public void RefreshValidation()
        {
            OnPropertyChanged(nameof(HasValidationErrors));
        }

        private void SaveCommandAction()
        {
            // Edits are persisted only here, and the service receives the underlying
            // configurations together with their IsSelected flags.
            _connectionsManagerService.SaveConfiguredConnections(Connections.Select(model => model.ConnectionConfiguration));

            _presenter.Back();

            // True tells subscribers that the list was saved.
            _eventAggregator.GetEvent<ConnectionListUpdatedEvent>().Publish(true);
        }

        private void CancelCommandAction()
        {
            _presenter.Back();

            // False tells subscribers that the list was left unchanged.
            _eventAggregator.GetEvent<ConnectionListUpdatedEvent>().Publish(false);
        }

        private ConnectionConfigurationViewModel CreateViewModelForConnection(ConnectionConfiguration connection)
        {
            // Each row receives this manager along with the service and the device access.
            return new ConnectionConfigurationViewModel(connection, this, _connectionsManagerService, _deviceAccess);
        }

        private void SetupCommands()
        {
            Save = new DelegateBasedCommand(SaveCommandAction);
            Cancel = new DelegateBasedCommand(CancelCommandAction);
            AddNewConnection = new DelegateBasedCommand(AddNewConnectionAction);
            // Validation is refreshed after deleting, because removing an invalid row can clear
            // the error state.
            DeleteConnection = new DelegateBasedCommand(() =>
            {
                DeleteConnectionAction();
                RefreshValidation();
            });
        }

        public void InputAction(PanelStates panelStates)
        {
            // Clearing first means that entering the panel again does not duplicate rows.
            Connections.Clear();

            // do not fire selection notifications, as this would alter the list being just loaded
            _notifyConnectionSelectionChange = false;

            foreach (ConnectionConfigurationViewModel viewModel in _connectionsManagerService.GetConfiguredConnections().Select(CreateViewModelForConnection))
            {
                Connections.Add(viewModel);

                // If several stored configurations are flagged as selected, each later one
                // replaces the previous one and the setter unmarks the earlier ones, so only the
                // last stays selected.
                if(viewModel.ConnectionConfiguration.IsSelected)
                    SelectedConnection = viewModel;
            }

            // Switched back on only after the whole list is in place.
            _notifyConnectionSelectionChange = true;
        }

        public void OutputAction()
        {
        }

        public bool BackAction(object args)
        {
            // Always allows navigating back.
            return true;
        }
    }
}
