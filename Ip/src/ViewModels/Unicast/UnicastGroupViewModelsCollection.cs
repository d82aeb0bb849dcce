/*
 * Mirrors the manager's observable group collection as a list of group cards and switches between
 * that list and an empty-state message. It subscribes to the collection's change notifications in
 * the constructor and unsubscribes in Dispose. Add and remove notifications create or drop cards
 * through the dispatcher service. Reset clears the list directly, and the two visibility flags are
 * recomputed from the manager's count after every notification. Groups present before construction
 * get their cards in the constructor; later groups get cards from Add notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Helpers;
using lanleLor.Ip.IPRS30;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class UnicastGroupViewModelsCollection : ViewModelBase
    {
        private readonly IMessageBoxService _messageBoxService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDispatcherService _dispatcherService;
        private Visibility _itemsVisibility;
        private Visibility _messageVisibility;

        public ObservableCollection<UnicastGroupViewModel> UnicastGroupViewModels { get; }

        public IUnicastGroupManager UnicastGroupManager { get; }

        public IUnicastGroupNameToColorMapper UnicastGroupNameToColorMapper { get; }

        public Visibility ItemsVisibility
        {
            get { return _itemsVisibility; }
            private set
            {
                _itemsVisibility = value;
                OnPropertyChanged("ItemsVisibility");
            }
        }

        public Visibility MessageVisibility
        {
            get { return _messageVisibility; }
            private set
            {
                _messageVisibility = value;
                OnPropertyChanged("MessageVisibility");
            }
        }

        public UnicastGroupViewModelsCollection(
            IUnicastGroupManager unicastGroupManager,
            IUnicastGroupNameToColorMapper unicastGroupNameToColorMapper,
            IMessageBoxService messageBoxService,
            IEventAggregator eventAggregator,
            IDispatcherService dispatcherService)
        {
            _messageBoxService = messageBoxService;
            _eventAggregator = eventAggregator;
            _dispatcherService = dispatcherService;
            UnicastGroupViewModels = new ObservableCollection<UnicastGroupViewModel>();
            UnicastGroupManager = unicastGroupManager;
            UnicastGroupNameToColorMapper = unicastGroupNameToColorMapper;
            foreach (UnicastGroup unicastGroup in UnicastGroupManager.UnicastGroups)
            {
                UnicastGroupViewModels.Add(
                    new UnicastGroupViewModel(
                        unicastGroup,
                        UnicastGroupNameToColorMapper,
                        UnicastGroupManager,
                        _messageBoxService,
                        _eventAggregator,
                        _dispatcherService));
            }
            UnicastGroupManager.UnicastGroups.CollectionChanged += UnicastGroupsCollectionChanged;
            UpdateItemsAndMessageVisibility();
        }

        private void UpdateItemsAndMessageVisibility()
        {
            // Both flags come from the same count, so exactly one is visible. For example, a count
            // of 0 collapses the list and shows the message.
            ItemsVisibility = UnicastGroupManager.UnicastGroups.Count > 0
                ? Visibility.Visible
                : Visibility.Collapsed;
            MessageVisibility = UnicastGroupManager.UnicastGroups.Count == 0
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        private void UnicastGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only NewItems[0] is used, so an Add notification carrying several groups produces a
            // single card.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                _dispatcherService.Invoke(
                    () =>
                    {
                        UnicastGroupViewModels.Add(
                            new UnicastGroupViewModel(
                                (UnicastGroup) e.NewItems[0],
                                UnicastGroupNameToColorMapper,
                                UnicastGroupManager,
                                _messageBoxService,
                                _eventAggregator,
                                _dispatcherService));
                    });
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // The matching card is found on the notifying thread before dispatch, comparing
                // groups with ==. First throws if no card matches.
                foreach(UnicastGroup unicastGroup in e.OldItems)
                {
                    var unicastGroupViewModel = UnicastGroupViewModels.First(ugvm => ugvm.UnicastGroup == unicastGroup);
                    _dispatcherService.Invoke(
                        () => UnicastGroupViewModels.Remove(unicastGroupViewModel));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset clears on the notifying thread without the dispatcher. Replace and Move
                // notifications change nothing.
                UnicastGroupViewModels.Clear();
            }

            // This runs for every action, including the ignored ones, because the flags read the
            // manager's count directly.
            UpdateItemsAndMessageVisibility();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Detaching stops group changes from reaching this object and drops the collection's
            // reference to the handler.
            UnicastGroupManager.UnicastGroups.CollectionChanged -= UnicastGroupsCollectionChanged;
        }
    }
}
