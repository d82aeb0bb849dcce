/*
 * Builds the grouped list of connection interfaces the user can pick from. Configured connections
 * come first, followed by IP and USB devices found by scanning, and a placeholder entry fills any
 * group that is empty. Each refresh rebuilds the whole list and hides it while scanning runs. It
 * then publishes a new ListCollectionView grouped by Category on the dispatcher and reselects the
 * connection flagged as selected in the configuration. Picking an item hands it to the connection
 * controller and saves its name as the preselected connection, and selections made elsewhere
 * through the selected-connection manager are mirrored back by name. The list is disabled while a
 * connection is open.
 */
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Interfaces;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace lanleLor.Application.ViewModels.Connection
{
    using Localization = Application.Localization.LocalizableStrings;

    public class AvailableConnectionsViewModel : ViewModelBase
    {
        private readonly IConnectionsManagerService _connectionsManagerService;
        private readonly IConnectionController _connectionController;
        private readonly ISelectedConnectionManager _selectedConnectionManager;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// At most one item carries IsSelected true, because the setter clears the old item's flag
        /// before setting the new one's.
        /// </summary>
        private ConnectionInterfaceWithCategory _selectedDevice;

        /// <summary>
        /// Replaced by a new list on every refresh. Items wraps this list, and the
        /// external-selection handler searches it by Name.
        /// </summary>
        private List<ConnectionInterfaceWithCategory> _connectionItems;
        private ListCollectionView _items;
        private bool _isConnectionOpen;

        private Visibility _refreshingInformationVisibility = Visibility.Collapsed;

        public ICommand RefreshConnectionsCommand { get; private set; }

        public ListCollectionView Items
        {
            get { return _items; }
            private set { _items = value; OnPropertyChanged(nameof(Items)); } 
        }

        public ConnectionInterfaceWithCategory SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                // The two information placeholders cannot be selected, so choosing one acts like
                // clearing the selection. NullConnectionSelection is not in this check, so it
                // passes through like a real interface.
                if (value is NoConnectionInterfacesInformation || value is NoConnectionsConfiguredInformation)
                {
                    value = null;
                }
                if (_selectedDevice != null)
                {
                    _selectedDevice.IsSelected = false;
                }
                _selectedDevice = value;

                if (_selectedDevice != null)
                {
                    _selectedDevice.IsSelected = true;
                }

                // A null selection leaves the controller and the saved preselection untouched and
                // only clears the highlight.
                if (value != null)
                {
                    _connectionController.SelectedConnectionInterface = value;
                    _connectionsManagerService.SavePreselectedConnection(value.Name);
                }
                OnPropertyChanged(nameof(SelectedDevice));
            }
        }

        public Visibility RefreshingInformationVisibility
        {
            get { return _refreshingInformationVisibility; }
            private set
            {
                _refreshingInformationVisibility = value;
                OnPropertyChanged(nameof(RefreshingInformationVisibility));
            }
        }

        private Visibility _connectionsVisibility;
        /// <summary>
        /// Both labels are read once per instance. They are also the Category values that the
        /// grouping in RefreshConnections splits on.
        /// </summary>
        private readonly string _configuredConnectionsCategory = Localization.Messages["ConfiguredConnections"].ToString();
        private readonly string _discoveredConnectionsCategory = Localization.Messages["DiscoveredConnections"].ToString();

        public Visibility ConnectionsVisibility
        {
            get { return _connectionsVisibility; }
            private set
            {
                _connectionsVisibility = value;
                OnPropertyChanged(nameof(ConnectionsVisibility));
            } 
        }

        public AvailableConnectionsViewModel(IConnectionsManagerService connectionsManagerService, 
            IConnectionController connectionController, IEventAggregator eventAggregator, 
            ISelectedConnectionManager selectedConnectionManager, IDispatcherService dispatcherService)
        {
            _connectionsManagerService = connectionsManagerService;
            _connectionController = connectionController;
            _selectedConnectionManager = selectedConnectionManager;
            _dispatcherService = dispatcherService;
            // A refresh sets IsEnabled to true when it finishes only if no connection is open.
            _connectionController.ConnectionEstablished += (sender, args) => { _isConnectionOpen = true; IsEnabled = false; };
            _connectionController.ConnectionClosed += (sender, args) => { _isConnectionOpen = false; IsEnabled = true; };

            // A change whose sender is this instance is ignored. Otherwise the new interface is
            // matched by Name, and a name absent from the current list leaves the selection as it
            // is.
            _selectedConnectionManager.SelectedConnectionChanged += (sender, args) =>
            {
                if (sender == this)
                {
                    return;
                }
                if (args.NewSelectedConnectionInterface != null)
                {
                    var selectedConnectionInterface = _connectionItems.FirstOrDefault(ciwc => ciwc.Name == args.NewSelectedConnectionInterface.Name);
                    if (selectedConnectionInterface != null)
                    {
                        SelectedDevice = selectedConnectionInterface;
                    }
                }
            };

            RefreshConnectionsCommand = new DelegateBasedCommand(RefreshConnections);

            // Runs without being awaited, so the constructor returns while scanning continues and
            // Items stays null until the dispatcher callback runs. It also creates
            // _connectionItems before its first await, so the selection handler below never sees a
            // null list.
            RefreshConnections(true);

            eventAggregator.GetEvent<ConnectionListUpdatedEvent>().Subscribe(e =>
                {
                    RefreshConnections();
                });
        }

        /// <summary>
        /// Shared by the refresh command and the list-updated event. Both paths always reselect the
        /// recently used connection.
        /// </summary>
        private void RefreshConnections()
        {
            try
            {
                RefreshConnections(true);
            }
            catch (Exception exception)
            {
                Logger.GetLogger().LogError(exception, $"Failed to refresh connections. Reasons: {exception?.Message}");
            }
        }

        /// <summary>
        /// Awaits one scanner and appends what it finds under the discovered category, returning
        /// whether anything was added. A failing scanner is logged together with its inner
        /// exception and counts as no devices, so a failed IP scan still lets the USB scan run.
        /// </summary>
        private async Task<bool> AddDevices(Func<Task<List<ConnectionInterface>>> connectionScannerIvoker)
        {
            try
            {
                var connectionItems = _connectionItems;
                var availableIpDevs = await connectionScannerIvoker.Invoke();
                if (availableIpDevs.Any())
                {
                    connectionItems.AddRange(availableIpDevs.Select(dd => 
                        new ConnectionInterfaceWithCategory(dd, _discoveredConnectionsCategory)));
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                Logger.GetLogger().LogError(exception, "Error when searching for devices");
                if (exception?.InnerException != null)
                {
                    Logger.GetLogger().LogError(exception.InnerException, "Error when searching for devices");
                }
                return false;
            }
        }

        /// <summary>
        /// Steps in order: disable and hide the list, add the configured connections or two
        /// placeholders, scan IP, then scan USB, then publish. With nothing configured and nothing
        /// found, the list has three items: NullConnectionSelection and
        /// NoConnectionsConfiguredInformation under the configured category, and
        /// NoConnectionInterfacesInformation under the discovered category.
        /// </summary>
        private async void RefreshConnections(bool selectRecentlyUsedConnection)
        {
            IsEnabled = false;

            ConnectionsVisibility = Visibility.Collapsed;
            RefreshingInformationVisibility = Visibility.Visible;

            // A fresh list is used, so the previous ListCollectionView keeps showing its old list
            // until Items is replaced.
            _connectionItems = new List<ConnectionInterfaceWithCategory>();
            var connectionItems = _connectionItems;
            var configuredConnections = _connectionsManagerService.GetConfiguredConnections().ToArray();
            if (configuredConnections.Any())
            {
                _connectionItems.AddRange(
                    configuredConnections
                    .Select(cc => new ConnectionInterfaceWithCategory(cc, _configuredConnectionsCategory))
                    .ToList());
            }
            else
            {
                _connectionItems.Add(new NullConnectionSelection(_configuredConnectionsCategory));
                _connectionItems.Add(new NoConnectionsConfiguredInformation(_configuredConnectionsCategory));
            }
            // The two scans run one after the other, not in parallel.
            var anyIpDevs = await AddDevices(() => _connectionsManagerService.GetAvailableIpDevicesAsync());
            if (connectionItems != _connectionItems)
            {
                return;
            }
            var anyUsbDevs = await AddDevices(() => _connectionsManagerService.GetAvailableUsbDevicesAsync());
            if (connectionItems != _connectionItems)
            {
                return;
            }

            if (!anyIpDevs && !anyUsbDevs)
            {
                _connectionItems.Add(new NoConnectionInterfacesInformation(_discoveredConnectionsCategory));
            }

            // Items, IsEnabled, both visibilities and the reselection are all applied together
            // inside this dispatcher call.
            _dispatcherService.Invoke(() =>
                {
                    Items = new ListCollectionView(_connectionItems);
                    Items.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
                    IsEnabled = !_isConnectionOpen;

                    ConnectionsVisibility = Visibility.Visible;
                    RefreshingInformationVisibility = Visibility.Collapsed;

                    if (selectRecentlyUsedConnection)
                    {
                        // The preselection comes from the IsSelected flag of the configurations
                        // read at the start of this refresh. It is matched by Name, and because
                        // configured items are added first, a configured entry wins over a
                        // discovered device with the same name.
                        var preselectedConnectionConfiguration = configuredConnections.FirstOrDefault(cc => cc.IsSelected);
                        if (preselectedConnectionConfiguration != null)
                        {
                            var selectedConnectionInterface = _connectionItems.FirstOrDefault(
                                cc => cc.Name == preselectedConnectionConfiguration.Name);
                            if (selectedConnectionInterface != null)
                            {
                                // Clearing first raises a separate change with null before the new
                                // item is applied. The null does not reach the controller or the
                                // saved preselection.
                                SelectedDevice = null;
                                SelectedDevice = selectedConnectionInterface;
                            } 
                        }
                    }
                }, DispatcherPriority.Normal);
        }
    }
}
