/*
 * Serves as the root view model of the plug-in. Its constructor builds the navigation, device and
 * communication child view models, shows the device view as the only item and starts a read
 * monitor. The monitor is primed with the names of the four counter-value pairs and the two
 * last-hour values so it handles them at once. Unload stops that monitor; the extension base
 * unloads the child view models.
 */
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Svs.Communication;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Svs.ViewModels
{
    public class SvsViewModel : ViewModelBase
    {
        #region Ctor

        public SvsViewModel(CommonData commonData, ISimulationMode simulationMode, IConnectionController connectionController, 
            SvsDeviceDescription description, IEventAggregator eventAggregator, List<string> helpFiles)
        {
            _commonData = commonData;
            _simulationMode = simulationMode;

            EventAggregator = eventAggregator;

            SvsNavigation = new SvsNavigationViewModel(this, connectionController, eventAggregator, helpFiles);
            DeviceViewModel = new SvsDeviceViewModel(description);
            CommunicationViewModel = new SvsCommunicationViewModel(commonData, connectionController, eventAggregator,
                simulationMode);

            // Items holds only the device view model, which also becomes the initial CurrentItem.
            Items = new List<ViewModelBase>{DeviceViewModel};
            CurrentItem = Items[0];

            // Runs last because the monitor receives this fully built view model.
            StartReadMonitor();
        }

        private void StartReadMonitor()
        {
            _readMonitor = new SvsReadMonitor(_commonData, this, _simulationMode);
            _readMonitor.Start();

            // These names are passed straight to the monitor's change handler, so they must match
            // the names it reacts to.
            _readMonitor.OnReadChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CounterValues12"));
            _readMonitor.OnReadChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CounterValues34"));
            _readMonitor.OnReadChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CounterValues56"));
            _readMonitor.OnReadChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CounterValues78"));
            _readMonitor.OnReadChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CounterLastHour1"));
            _readMonitor.OnReadChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CounterLastHour2"));
        }

        #endregion

        #region Private members

        private readonly CommonData _commonData;
        private readonly ISimulationMode _simulationMode;
        private List<ViewModelBase> _items;
        private ViewModelBase _currentItem;
        private SvsReadMonitor _readMonitor;

        #endregion

        #region Public properties

        public SvsCommunicationViewModel CommunicationViewModel { get; set; }
        public SvsDeviceViewModel DeviceViewModel { get; set; }
        public IEventAggregator EventAggregator { get; set; }
        public SvsNavigationViewModel SvsNavigation { get; private set; }

        /// <summary>
        /// The value always comes from the navigation; the setter ignores its argument and only
        /// raises a change notification so bindings read it again.
        /// </summary>
        public int SelectedChannel
        {
            get { return SvsNavigation.SelectedChannel; }
            set { OnPropertyChanged(() => SelectedChannel); }
        }

        public List<ViewModelBase> Items
        {
            get { return _items; }
            set
            {
                // Compares references, so a new list with the same content still notifies.
                if (_items == value) return;

                _items = value;
                OnPropertyChanged(() => Items);
            }
        }

        public ViewModelBase CurrentItem
        {
            get { return _currentItem; }
            set
            {
                if (_currentItem == value) return;

                _currentItem = value;
                OnPropertyChanged(() => CurrentItem);
            }
        }

        #endregion

        #region Public methods

        public override void Unload()
        {
            // Stops only the monitor; the communication and device view models are unloaded by
            // UnloadExtension.
            _readMonitor.Stop();
        }

        #endregion
    }
}
