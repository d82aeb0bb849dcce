/*
 * Builds the tab list of connection types for the connection setup panel and keeps a busy flag for
 * it. The constructor either builds the tabs at once or only hands the builder to the extensions
 * manager. In both cases the connection-type view models and the description view model are
 * initialized once, through a flag guarded by a lock. Entering the panel shows help, selects the
 * first tab if none is selected and tells that tab it was entered. Leaving the panel tells every
 * tab it was left, and the busy state follows events published on the event aggregator.
 */
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace lanleLor.Application.ViewModels.Connection
{
    public class ConnectionTypeSetupViewModel : TabbedViewModelBase, IViewModelState
    {
        private readonly IExtensionsManager _extensionsManager;
        private readonly IEnumerable<IConnectionTypeViewModel> _connectionTypeViewModels;
        private readonly IHelpDisplayer _helpDisplayer;
        private readonly ConnectionTypesDescriptionViewModel _connectionTypeDescriptionViewModel;
        /// <summary>
        /// Guards the check-and-set of _isInitialized, because Initialize can be reached both from
        /// the tab builder and from InputAction.
        /// </summary>
        private readonly object _lock = new object();

        private bool _isBusy;
        private bool _isInitialized;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    OnPropertyChanged("IsBusy");
                }
            }
        }

        public ConnectionTypeSetupViewModel(
            IEventAggregator eventAggregator,
            IExtensionsManager extensionsManager,
            IEnumerable<IConnectionTypeViewModel> connectionTypeViewModels,
            ConnectionTypesDescriptionViewModel connectionTypesDescriptionViewModel,
            IHelpDisplayer helpDisplayer)
        {
            _helpDisplayer = helpDisplayer;
            _connectionTypeViewModels = connectionTypeViewModels;
            _connectionTypeDescriptionViewModel = connectionTypesDescriptionViewModel;
            _extensionsManager = extensionsManager;
            // The builder initializes the view models before creating the tabs, so every tab is
            // initialized before it can be shown.
            Action initializeTabs = () =>
            {
                Initialize(_extensionsManager);
                // Only enabled connection types become tabs, ordered by their priority attribute.
                // The description view model is then inserted at index 0, so it is always the
                // first tab and the default selection in InputAction.
                TabItems = new ObservableCollection<TabViewModelBase>(_connectionTypeViewModels.Where(ctvm => ctvm.IsEnabled)
                                                                                  .OrderByUsingPriorityAttribute()
                                                                                  .Select(e => (TabViewModelBase)e));
                TabItems.Insert(0, _connectionTypeDescriptionViewModel);
            };
            // The builder runs here only when this returns true. When it returns false the builder
            // is just passed to the manager, and TabItems is not set by this constructor.
            if (_extensionsManager.CheckIfAllExtensionsAreLoaded(initializeTabs))
            {
                initializeTabs();
            }

            IsBusy = false;

            eventAggregator.GetEvent<BusyIndicatorWithRibbonNotBlockedEvent>().Subscribe(e => IsBusy = e);
            eventAggregator.GetEvent<BusyIndicatorEvent>().Subscribe(e => IsBusy = false);
        }

        public void InputAction(PanelStates panelStates)
        {
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Application.Help.HelpConnection_{0}.html"));

            // A selection made on an earlier entry is kept, so only the first entry falls back to
            // the first tab, which is the description.
            if (SelectedTabItem == null)
                SelectedTabItem = TabItems.FirstOrDefault();

            SelectedTabItem?.OnTabEnter();

            // After the first call this returns at once, so it costs nothing on repeated entries.
            Initialize(_extensionsManager);
        }

        public void OutputAction()
        {
            foreach (TabViewModelBase tabViewModel in TabItems)
                tabViewModel.OnTabLeave();
        }

        public bool BackAction(object args)
        {
            return true;
        }

        private void Initialize(IExtensionsManager extensionsManager)
        {
            lock (_lock)
            {
                // The flag is set while the lock is held, so only the first caller runs the loops
                // below and every later caller returns here.
                if (_isInitialized)
                {
                    return;
                }

                _isInitialized = true;
            }

            foreach (IConnectionTypeViewModel connectionTypeViewModel in _connectionTypeViewModels)
            {
                connectionTypeViewModel.Initialize(extensionsManager);
            }

            _connectionTypeDescriptionViewModel.Initialize(extensionsManager);
        }
    }
}
