/*
 * Hosts the demo-mode tab and swaps its content between the setup view and the connected view.
 * SimulationConnectionStateChangedEvent drives IsConnected, whose setter makes the switch. A true
 * FalconConnectionStateChanged state disables the tab. Initialize enables the tab only when the
 * extensions manager has loaded at least one extension. Entering the tab refreshes the setup list
 * and shows the demo help page.
 */
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using lanleLor.Base;
using Microsoft.Practices.Prism.Events;
using System.Linq;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;

namespace lanleLor.Application.ViewModels
{
    /// <summary>
    /// Represents the view model tha provides access to the demo mode tab
    /// </summary>
    [PriorityOfDisplay(2)]
    public class SimulationTopViewModel : TabViewModelBase, IConnectionTypeViewModel
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly SimulationSetupViewModel _simulationSetupViewModel;
        private bool _isConnected;

        /// <summary>
        /// Gets or sets whether the device is connected
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                _isConnected = value;
                // Every assignment, even one with an unchanged value, picks CurrentViewModel from
                // the base class's two view models.
                CurrentViewModel = _isConnected ? _connectionViewModel : _connectionSetupViewModel;
                OnPropertyChanged(nameof(IsConnected));
            }
        }

        /// <inheritdoc />
        public SimulationTopViewModel(SimulationSetupViewModel connectionSetupViewModel, SimulatedConnectionViewModel connectionViewModel, MainWindowViewModel mainWindowViewModel, IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer)
        :base(connectionSetupViewModel, connectionViewModel, helpDisplayer)

        {
            TabHeader = new SimulationTabHeaderViewModel(eventAggregator);
            DescriptionViewModel = new ConnectionTypeDescriptionViewModel(LocalizableStrings.Instance.GetString("DemoModeTopViewModelLabel"), LocalizableStrings.Instance.GetString("DemoModeTopViewModelDescription"));
            // Starts on the setup view, matching the false default of _isConnected.
            CurrentViewModel = connectionSetupViewModel;
            _mainWindowViewModel = mainWindowViewModel;
            _simulationSetupViewModel = connectionSetupViewModel;
            eventAggregator.GetEvent<Base.Events.SimulationConnectionStateChangedEvent>().Subscribe(ConnectionEventHandler);
            //disable the tab when file or tunneling is connected
            eventAggregator.GetEvent<Base.Events.FalconConnectionStateChanged>().Subscribe(b =>
            {
                // True from this event disables the tab, and false enables it again.
                IsTabEnabled = !b;
            });
        }

        private void ConnectionEventHandler(bool isConnected)
        {
            IsConnected = isConnected;
        }

        /// <inheritdoc />
        public override void OnTabEnter()
        {
            base.OnTabEnter();
            // Refreshes the device filter; the null-conditional call skips this when there is no
            // setup view model.
            _simulationSetupViewModel?.OnTabEnter();
            HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.Application.Help.HelpDemo_{0}.html", GetType().Assembly));    
        }

        /// <summary>
        /// This function is making a decision if tab should be enabled or disabled based on loaded extensions
        /// It should not be part of constructor because even with zero loaded extensions list will not be null
        /// </summary>
        public void Initialize(IExtensionsManager extensionsManager)
        {
            // Example: a null list and an empty list both leave the tab disabled, while one loaded
            // extension enables it.
            IsEnabled = extensionsManager.LoadedExtensions != null && extensionsManager.LoadedExtensions.Any();
        }

        /// <summary>
        /// Gets the description view model
        /// </summary>
        public ViewModelBase DescriptionViewModel { get; }
    }
}
