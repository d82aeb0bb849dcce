/*
 * Backs the demo-mode setup tab: it lists the simulated device groups sorted by group, filters
 * them by typed text, and connects to the chosen device. Filter changes and tab entry refresh one
 * CollectionViewSource, whose filter handler reads _filter. SelectedAddress and the Simulate
 * command both store the chosen address on the shared ISimulationMode, which the connected view
 * reads later. After a connect, ShowPanel switches to the physical devices browser. It also
 * publishes the channels list and a connected state, which the demo tab header and the demo top
 * view model listen for.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using lanleLor.Application.ViewModels.Connection;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels
{
    /// <summary>
    /// Represents the view model that provides access to Demo mode
    /// </summary>
    public class SimulationSetupViewModel : ConnectionSetupViewModelBase
    {
        private readonly IHelpDisplayer _helpDisplayer;
        private readonly MainWindowViewModel _mainWindowViewModel;
        private string _filter;
        private readonly CollectionViewSource _collectionViewSource;

        /// <summary>
        /// Gets the command to connect to the selected demo device
        /// </summary>
        public ICommand Simulate { get; }

        /// <summary>
        /// Gets the ISimulation instance, that is used to activate Simulation mode
        /// </summary>
        public ISimulationMode SimulationMode { get; set; }

        /// <summary>
        /// Gets the available demo devices list
        /// </summary>
        public IRegisteredSimulatedDevices RegisteredSimulatedDevices { get; set; }

        /// <summary>
        /// Gets and sets the filter for narrowed search by Address
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            set
            {
                // The field is set before Refresh because the filter handler reads _filter, not
                // the property.
                _filter = value;
                _collectionViewSource.View.Refresh();
                OnPropertyChanged(nameof(Filter));
            }
        }

        /// <summary>
        /// Gets the filtered view of the demo device groups
        /// </summary>
        public ICollectionView CollectionView => _collectionViewSource.View;

        /// <inheritdoc />
        public SimulationSetupViewModel(IConnectionAndExtensionMediator connectionAndExtensionMediator, IUIPresenter uiPresenter,
            IEventAggregator eventAggregator, IRefreshService refreshService, MainWindowViewModel mainWindowViewModel, IHelpDisplayer helpDisplayer, 
            IConnectionController connectionController, ISimulationMode simulationMode, IRegisteredSimulatedDevices registeredSimulatedDevices, 
            IDispatcherService dispatcherService, ICultureInformationProvider cultureInformationProvider, IDeviceAccess deviceAccess) 
            : base(connectionAndExtensionMediator, uiPresenter, eventAggregator, refreshService, connectionController, dispatcherService, cultureInformationProvider, deviceAccess)
        {
            SimulationMode = simulationMode;
            RegisteredSimulatedDevices = registeredSimulatedDevices;
            _mainWindowViewModel = mainWindowViewModel;
            _helpDisplayer = helpDisplayer;
            // Groups are ordered by Group before the view wraps them; filtering then works on that
            // ordered sequence.
            _collectionViewSource = new CollectionViewSource { Source = registeredSimulatedDevices.SimulatedDevicesGroups.OrderBy(dg => dg.Group) };
            _collectionViewSource.Filter += CollectionViewSourceFilter;

            Simulate = new DelegateBasedCommand<string>(
                (address) =>
                {
                    SimulationMode.SelectedDevice = address;
                    // Order: the address is stored and the medium switch disabled before
                    // simulation is enabled and before the base class's InternalConnect runs.
                    _mainWindowViewModel.DisableChangeCommunicationMedium();
                    SimulationMode.Enable();
                    _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Application.Help.HelpDemo_{0}.html"));
                    InternalConnect();
                });
        }

        private void CollectionViewSourceFilter(object sender, FilterEventArgs e)
        {
            // A null or empty filter accepts every item.
            if (string.IsNullOrEmpty(_filter))
            {
                e.Accepted = true;
                return;
            }

            // Each item is a group of simulated devices, accepted when its name or a device address
            // contains the filter, case-insensitively. For example, filter "1.1" accepts a group
            // holding "1.1.12" or "3.1.1".
            var group = (SimulatedDevicesGroup)e.Item;
            var filter = _filter.ToLowerInvariant();
            e.Accepted = group.Group.ToLowerInvariant().Contains(filter) ||
                         group.Devices.Any(deviceAddress => deviceAddress.ToLowerInvariant().Contains(filter));
        }
        /// <inheritdoc />
        protected override bool NeedsConnectionInterface => false;

        /// <inheritdoc />
        protected override void ShowPanel(IExtension extension)
        {
            UiPresenter.Show(PanelStates.PhysicalDevicesBrowser);
            // The demo tab header takes this channels list, and the true state switches the demo
            // top view model to its connected view.
            EventAggregator.GetEvent<Base.Events.SimulationChannelsListViewModelChangedEvent>().Publish(extension.ChannelsListViewModel);
            EventAggregator.GetEvent<Base.Events.SimulationConnectionStateChangedEvent>().Publish(true);
        }

        /// <summary>
        /// Gets whether a demo device is selected so that a connection can be made
        /// </summary>
        public bool IsConnectionAllowed => SimulationMode.SelectedDevice != null;

        /// <inheritdoc />
        public override void OnTabEnter()
        {
            // Re-runs the filter, so on every tab entry the list matches the current Filter text.
            _collectionViewSource.View.Refresh();
        }

        /// <inheritdoc />
        public override string SelectedAddress
        {
            get { return SimulationMode.SelectedDevice; }
            set
            {
                SimulationMode.SelectedDevice = value;
                // IsConnectionAllowed is derived from this value, so it is notified too. Only null
                // blocks a connection; an empty string counts as selected.
                OnPropertyChanged(nameof(IsConnectionAllowed));
                OnPropertyChanged(nameof(SelectedAddress));
            }
        }
    }
}
