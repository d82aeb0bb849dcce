/*
 * Hosts the update tabs in a tabbed view built from the injected IUpdatesTab instances.
 * SelectedUpdateTabItem mirrors SelectedTabItem through a property-change relay. InputAction
 * chooses the starting tab when the panel is shown and shows the busy indicator while it does so.
 * OutputAction tells every tab it is being left. An UpdateEvent runs the selected tab's update
 * command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels
{
    public class UpdatesViewModel : TabbedViewModelBase,
                                                IViewModelState
    {
        readonly IUIPresenter _uiPresenter;
        readonly MainWindowViewModel _mainWindowViewModel;
        readonly IHelpDisplayer _helpDisplayer;
        readonly IEventAggregator _eventAggregator;
        readonly IUpdateManager _updateManager;

        public UpdatesViewModel(IEnumerable<IUpdatesTab> updatesTabs, 
                                IUIPresenter uiPresenter, 
                                IHelpDisplayer helpDisplayer, 
                                MainWindowViewModel mainWindowViewModel, 
                                IUpdateManager updateManager,
                                IEventAggregator eventAggregator)
        {
            _uiPresenter = uiPresenter;
            _mainWindowViewModel = mainWindowViewModel;
            _helpDisplayer = helpDisplayer;
            _eventAggregator = eventAggregator;
            _updateManager = updateManager;
            
            InitializeCommands();

            // Every injected IUpdatesTab must also be a TabViewModelBase, or Cast throws when the
            // collection is enumerated.
            TabItems = new ObservableCollection<TabViewModelBase>(updatesTabs.Cast<TabViewModelBase>());
            // SelectedUpdateTabItem has no change notification of its own, so one is raised
            // whenever SelectedTabItem changes.
            this.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(SelectedTabItem))
                {
                    OnPropertyChanged(nameof(SelectedUpdateTabItem));
                }
            };
            
            // The event payload is ignored. The selected tab's update command runs with a null
            // parameter, so the selected tab must be an UpdatesTabViewModelBase.
            eventAggregator.GetEvent<UpdateEvent>().Subscribe(b =>
            {
                ((UpdatesTabViewModelBase)SelectedTabItem).UpdateCommand.Execute(null);
            });
        }

        public ICommand Back { get; private set; }

        void InitializeCommands()
        {
            Back = new DelegateBasedCommand(() => _uiPresenter.Show(PanelStates.UpdateModeSelection));
        }

        public IUpdatesTab SelectedUpdateTabItem
        {
            get { return SelectedTabItem as IUpdatesTab; }
        }

        public void InputAction(PanelStates panelStates)
        {
            // The busy indicator is turned on and the view is disabled while the tab is chosen,
            // and both are restored at the end of the method.
            _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
            IsEnabled = false;
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Application.Help.HelpUpdates_{0}.html"));

            // PanelStates is tested as flags. Any state that includes DeviceUpdate selects the
            // first IUpdatesTab and leaves the selection unchanged if there is none. Otherwise the
            // first tab is selected, or null when there are no tabs.
            if ((panelStates & PanelStates.DeviceUpdate)== PanelStates.DeviceUpdate)
            {
                var updatesTab = TabItems.OfType<IUpdatesTab>().FirstOrDefault();
                if (updatesTab != null)
                {
                    SelectedTabItem = (TabViewModelBase)updatesTab;
                }
            }
            else
            {
                SelectedTabItem = TabItems.FirstOrDefault();
            }
            
            IsEnabled = true;
            _eventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
        }

        public void OutputAction()
        {
            foreach (var tabItem in TabItems)
            {
               tabItem.OnTabLeave();
            }
        }

        /// <summary>
        /// Going back is always allowed.
        /// </summary>
        public bool BackAction(object args)
        {
            return true;
        }
    }
}
