/*
 * Drives the panel for connecting to a device address. It keeps a list of recently used addresses,
 * each paired with a device name when one is known, and persists them through ISettingsManager
 * under the Selected address and Address device types keys. The overrides AddPossibleValues and
 * AddKnownValues record addresses and names, new entries go to the front, and Load and
 * ExportDevices move the list through ExportViewModel. The scan and connect buttons follow the
 * connection controller's selected interface and the address validity flag. Master reset is
 * offered only when a setting enables it and connecting is possible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Configuration;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;
using static System.Environment;

namespace  lanleLor.Application.ViewModels.Connection
{
    public class FalconConnectionSetupViewModel : ConnectionSetupViewModelBase
    {
        private readonly ISettingsManager _settingsManager;
        private readonly IMessageBoxService _messageBoxService;
        private ObservableCollection<string> _scannedAddresses;
        private bool _isBusy;
        private string _physicalAddress;
        private bool _isAddressValid;
        private bool _isScannButtonEnabled;
        private bool _isConnectButtonEnabled;
        private bool _isMasterResetEnabled;
        private AddressWrapper _selectedLastUsedAddress;

        public FalconConnectionSetupViewModel(IConnectionAndExtensionMediator connectionAndExtensionMediator, ISettingsManager settingsManager, 
            IUIPresenter uiPresenter, IEventAggregator eventAggregator, 
            IRefreshService refreshService, ExportViewModel exportViewModel, 
            IConnectionController connectionController, IDispatcherService dispatcherService,
            ICultureInformationProvider cultureInformationProvider,
            IDeviceAccess deviceAccess, IMessageBoxService messageBoxService)
            : base(connectionAndExtensionMediator, uiPresenter, eventAggregator, refreshService, connectionController, dispatcherService, cultureInformationProvider, deviceAccess)
        {
            AddressExport = exportViewModel;
            _settingsManager = settingsManager;
            _messageBoxService = messageBoxService;
            LastUsedAddresses = new ObservableCollection<AddressWrapper>();
            ReloadLastUsedAddresses();

            // Sets the initial button state; the handler below keeps it up to date whenever the
            // controller's selected interface changes.
            RefreshConnectAndScanButtonStatus(connectionController);

            connectionController.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == GetPropertyName<IConnectionController>(cw => cw.SelectedConnectionInterface))
                {
                    RefreshConnectAndScanButtonStatus(connectionController);
                }
            };

            // InputAction-independent: InternalScanAsync never throws, because it reports failures
            // through ShowErrorEvent and returns an empty list, so the busy indicator is always
            // switched off again and an empty result collapses the scanned list.
            this.Scan = new DelegateBasedCommand(async () =>
            {
                EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);

                IEnumerable<string> scannedAddresses = await InternalScanAsync();
                ScannedAddresses = new ObservableCollection<string>(scannedAddresses);

                EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
            });

            this.ShowConnectionsManager = new DelegateBasedCommand(() =>
            {
                this.ConnectionController.ChangeCommunicationMedium();
            });

            this.ShowMasterResetExtendedInformation = new DelegateBasedCommand(() =>
            {
                // The localized text holds literal backslash-n sequences, which are turned into
                // real line breaks here.
                string messageForMasterReset = LocalizableStrings.Instance.GetString("MasterResetExtendedInfo").ToString().Replace(@"\n", NewLine);
                this._messageBoxService.ShowInformation(messageForMasterReset, String.Empty, true);
            });
        }

        private void RefreshConnectAndScanButtonStatus(IConnectionController connectionController)
        {
            // A null interface and the NullConnectionSelection placeholder both disable scanning,
            // and connecting additionally needs a valid address.
            this.IsScanButtonEnabled = connectionController.SelectedConnectionInterface != null && !(connectionController.SelectedConnectionInterface is NullConnectionSelection);
            this.IsConnectButtonEnabled = this.IsScanButtonEnabled && this.IsAddressValid;
        }

        private void ReloadLastUsedAddresses()
        {
            // Reads the entries that AddKnownValues stores as address|device.
            IEnumerable<AddressWrapper> addressesWithDeviceType = _settingsManager.GetPossibleValues("Address device types", false).Select(addressData => AddressWrapper.CreateFromDataString(addressData));
            LoadLastUsedDevices(addressesWithDeviceType);
        }

        private void LoadLastUsedDevices(IEnumerable<AddressWrapper> addressesWithDeviceType)
        {
            LastUsedAddresses.Clear();
            // The stored addresses are reversed and left-joined to the device entries on address.
            // An address without a device entry gets an empty name, and an address with several
            // entries appears once per entry. Example: addresses [1.1.1, 1.1.2] with the device
            // entry 1.1.2|Dimmer yield [1.1.2 Dimmer, 1.1.1 with no name].
            _settingsManager.GetPossibleValues("Selected address", false).Reverse()
                .GroupJoin(addressesWithDeviceType, x => x, y => y.Address, (address, addressWrapper) => addressWrapper.DefaultIfEmpty(new AddressWrapper(address, "")))
                .SelectMany(x => x)
                .ToList().ForEach(x => LastUsedAddresses.Add(x));
            // Changes to LastUsedAddresses do not raise this notification on their own.
            OnPropertyChanged(nameof(IsLastAddressesListEmpty));
        }

        public ICommand Scan { get; private set; }

        public ICommand ShowConnectionsManager { get; private set; }

        public ICommand ShowMasterResetExtendedInformation { get; private set; }

        public ExportViewModel AddressExport { get; }

        public bool IsLastAddressesListEmpty
        {
            get => LastUsedAddresses.Count == 0;
        }

        /// <summary>
        /// Stores any text without validation; IsAddressValid is not derived from it here.
        /// </summary>
        public override string SelectedAddress
        {
            get => _physicalAddress;
            set
            {
                _physicalAddress = value;
                OnPropertyChanged(nameof(SelectedAddress));
            }
        }

        public bool IsAddressValid
        {
            get => _isAddressValid;
            set
            {
                _isAddressValid = value;
                // The connect button follows scan availability combined with this flag, so setting
                // the flag also refreshes the connect button and master reset state.
                IsConnectButtonEnabled = IsScanButtonEnabled & value;
                OnPropertyChanged(nameof(IsAddressValid));
            }
        }

        public bool IsScanButtonEnabled
        {
            get => _isScannButtonEnabled;
            private set
            {
                _isScannButtonEnabled = value;
                OnPropertyChanged(nameof(IsScanButtonEnabled));
            }
        }

        public bool IsConnectButtonEnabled
        {
            get => _isConnectButtonEnabled;
            private set
            {
                _isConnectButtonEnabled = value;
                OnPropertyChanged(nameof(IsConnectButtonEnabled));
                // Master reset depends on this value, so its binding is refreshed as well.
                OnPropertyChanged(nameof(IsMasterResetEnabled));
            }
        }

        public bool IsMasterResetEnabled
        {
            // False until OnTabEnter has read the setting, and false whenever connecting is not
            // possible.
            get => _isMasterResetEnabled && _isConnectButtonEnabled;
        }

        public ObservableCollection<AddressWrapper> LastUsedAddresses { get; set; }

        public AddressWrapper SelectedLastUsedAddress
        {
            get => _selectedLastUsedAddress;
            set
            {
                _selectedLastUsedAddress = value;
                // Clearing the selection keeps the current address text.
                if (value != null)
                {
                    this.SelectedAddress = value.Address;
                }
                OnPropertyChanged(nameof(SelectedLastUsedAddress));
            }
        }

        public ObservableCollection<string> ScannedAddresses
        {
            get
            {
                return _scannedAddresses;
            }
            set
            {
                _scannedAddresses = value;
                OnPropertyChanged(nameof(ScannedAddresses));
                // Visibility is derived from the collection, so it is refreshed whenever the
                // collection is replaced.
                OnPropertyChanged(nameof(ScannedAddressesAvailable));
            }
        }

        public Visibility ScannedAddressesAvailable
        {
            get
            {
                if (_scannedAddresses != null && _scannedAddresses.Count > 0)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set
            {
                // No notification is raised when the value does not change.
                if (_isBusy == value)
                    return;

                _isBusy = value;
                this.OnPropertyChanged(nameof(IsBusy));
            }
        }

        private async Task<IEnumerable<string>> InternalScanAsync()
        {
            try
            {
                return await this.ConnectionController.ScanForAvailableDevicesAsync();
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowErrorEvent>().Publish(ex.Message);
                return Enumerable.Empty<string>();
            }
        }

        public override void OnTabEnter()
        {
            base.OnTabEnter();

            try
            {
                // The setting is read on every tab entry, defaulting to false, so a changed
                // setting takes effect the next time the tab is shown.
                _isMasterResetEnabled = _settingsManager.GetValue("EnableMasterReset", false);
                MasterResetVisibility = _isMasterResetEnabled ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged(nameof(IsMasterResetEnabled));
            }
            catch (Exception)
            {
                // A failed read leaves master reset off, and MasterResetVisibility keeps whatever
                // value it had before.
                _isMasterResetEnabled = false;
            }
        }

        protected override void ShowPanel(IExtension extension)
        {
            // Shows the connection panel, then publishes the extension's channel list and true on
            // FalconConnectionStateChanged.
            UiPresenter.Show(PanelStates.FalconConnectionPanel);

            EventAggregator.GetEvent<ChannelsListViewModelChangedEvent>().Publish(extension.ChannelsListViewModel);
            EventAggregator.GetEvent<FalconConnectionStateChanged>().Publish(true);
        }

        public void ClearLastUsedAddresses()
        {
            // Clears both in-memory lists and both settings keys, so the next reload starts empty.
            ScannedAddresses?.Clear();
            LastUsedAddresses?.Clear();
            _settingsManager.RemoveAllowedValues("Selected address", false);
            _settingsManager.RemoveAllowedValues("Address device types", false);
            OnPropertyChanged(nameof(IsLastAddressesListEmpty));
        }

        protected override void AddPossibleValues(string value)
        {
            // Records the value as the current address and in the history. The in-memory list
            // gains an unnamed entry at the front only if the address is not listed yet, so an
            // existing entry keeps its place and its name.
            _settingsManager.SetValue("Selected address", value, false);
            _settingsManager.AddPossibleValues("Selected address", value, false);

            if(LastUsedAddresses.All(x => x.Address != value))
                LastUsedAddresses.Insert(0, new AddressWrapper(value, ""));
        }

        protected override void AddKnownValues(string value, string device = "")
        {
            // Without a device name nothing is stored, so the address keeps its current entry.
            if (string.IsNullOrWhiteSpace(device))
                return;

            _settingsManager.SetValue("Address device types", value + "|" + device, false);
            _settingsManager.AddPossibleValues("Address device types", value + "|" + device, false);
            // The list update is queued through DispatcherUtil at Normal priority instead of
            // running inline.
            DispatcherUtil.BeginInvoke(() => UpdateDeviceName(value, device), DispatcherPriority.Normal);
        }

        private void UpdateDeviceName(string address, string device)
        {
            // Removes the first entry for the address and reinserts it at the front with the name.
            // Example: [1.1.1, 1.1.2] becomes [1.1.2 Dimmer, 1.1.1] after 1.1.2 is named.
            var addressToRemove = LastUsedAddresses.FirstOrDefault(x => x.Address == address);
            if (addressToRemove != null)
                LastUsedAddresses.Remove(addressToRemove);

            LastUsedAddresses.Insert(0, new AddressWrapper(address, device));
        }

        public void OnKeyDownInAddress(KeyEventArgs args)
        {
            // Only Return triggers a connection attempt; other keys are ignored here.
            if (args.Key == Key.Return)
            {
                AttemptConnect();
            }
        }

        public void AttemptConnect()
        {
            // Connect runs only with a valid address and an interface other than the
            // NullConnectionSelection placeholder.
            if (this.IsAddressValid && !(ConnectionController.SelectedConnectionInterface is NullConnectionSelection))
            {
                Connect.Execute(null);
            }
        }

        public void ExportDevices()
        {
            // Exports the in-memory list, including entries that have no device name.
            AddressExport.ExportDevices(LastUsedAddresses);
        }

        public void Load()
        {
            var devices = AddressExport.LoadDevices();
            // A null result leaves both the settings and the list unchanged.
            if (devices == null)
                return;

            // Each imported device goes through the same recording paths as a live connection, so
            // empty device names are dropped and addresses already listed are not added again.
            devices.ForEach(x =>
            {
                AddPossibleValues(x.Address);
                AddKnownValues(x.Address, x.Device);
            });

            // Rebuilds the list from settings so that it reflects the stored order after the
            // import.
            ReloadLastUsedAddresses();
        }
    }
}
