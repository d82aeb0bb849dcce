/*
 * Drives a connection tab that swaps its displayed view between the setup view model and the
 * connected view model as connection events arrive. The constructor first sets enablement from the
 * loaded extensions, then subscribes to two aggregator events: the simulation state sets
 * IsTabEnabled to its inverse, and the connection state feeds IsConnected. Entering the tab
 * forwards entry to both child view models, turns simulation off and shows help. Leaving forwards
 * leave only to the connection view model.
 */
namespace lanleLor.Application.ViewModels
{
    using System.Linq;
    using Base;
    using Base.Events;
    using Base.Interfaces;
    using Base.Localization;
    using Base.ViewModels;
    using Connection;
    using Microsoft.Practices.Prism.Events;
    using Utils;

    [PriorityOfDisplay(1)]
    public class FalconTopViewModel : TabViewModelBase, IConnectionTypeViewModel
    {
        private readonly ISimulationMode _simulationMode;
        private readonly FalconConnectionSetupViewModel _falconConnectionSetupViewModel;
        private bool _isConnected;

        public FalconTopViewModel(FalconTabHeaderViewModel falconTabHeaderViewModel, FalconConnectionSetupViewModel connectionSetupViewModel, FalconConnectionViewModel connectionViewModel, IEventAggregator eventAggregator, ISimulationMode simulationMode, IExtensionsManager extensionsManager, IHelpDisplayer helpDisplayer)
            : base(connectionSetupViewModel, connectionViewModel, helpDisplayer)
        {
            // Enablement reflects only the extensions present at this point and changes later only
            // if Initialize is called again.
            Initialize(extensionsManager);

            _simulationMode = simulationMode;
            _falconConnectionSetupViewModel = connectionSetupViewModel;
            CurrentViewModel = connectionSetupViewModel;
            TabHeader = falconTabHeaderViewModel;
            DescriptionViewModel = new ConnectionTypeDescriptionViewModel(LocalizableStrings.Instance.GetString("FalconTopViewModelLabel"), LocalizableStrings.Instance.GetString("FalconTopViewModelDescription"));
            // A true simulation event disables the tab, and false enables it again.
            eventAggregator.GetEvent<SimulationConnectionStateChangedEvent>().Subscribe(b => IsTabEnabled = !b);
            eventAggregator.GetEvent<FalconConnectionStateChanged>().Subscribe(b => IsConnected = b);
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            // The setter does not compare with the old value, so every event swaps
            // CurrentViewModel again and raises the notification.
            set
            {
                _isConnected = value;
                CurrentViewModel = _isConnected ? _connectionViewModel : _connectionSetupViewModel;
                OnPropertyChanged(nameof(IsConnected));
            }
        }

        public override void OnTabEnter()
        {
            base.OnTabEnter();
            _falconConnectionSetupViewModel.OnTabEnter();
            _connectionViewModel.OnEnter();
            // Simulation is turned off only after both child view models have received entry.
            _simulationMode.Disable();
            HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.Application.Help.HelpConnection_{0}.html"));
        }

        public override void OnTabLeave()
        {
            base.OnTabLeave();
            _connectionViewModel.OnLeave();
        }

        public void Initialize(IExtensionsManager extensionsManager)
        {
            // A null or empty collection gives false, while one loaded extension gives true.
            IsEnabled = extensionsManager.LoadedExtensions != null && extensionsManager.LoadedExtensions.Any();
        }

        public ViewModelBase DescriptionViewModel { get; }
    }
}
