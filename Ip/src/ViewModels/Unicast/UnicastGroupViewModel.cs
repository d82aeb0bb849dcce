/*
 * Presents one unicast group as a coloured card listing its member addresses and carries the
 * group's commands. The item list is built from the group's addresses at construction. It is
 * rebuilt through the dispatcher service whenever the group raises its update event. Hand-added
 * placeholder rows go into the same list and remove themselves. The remove commands ask for
 * confirmation and delegate to the group manager, leaving the list refresh to the update event.
 * Autocorrect opens a presenter only when the group check finds something.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Helpers;
using lanleLor.Ip.IPRS30;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class UnicastGroupViewModel : ViewModelBase
    {
        private readonly IMessageBoxService _messageBoxService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDispatcherService _dispatcherService;

        public UnicastGroup UnicastGroup { get; }

        /// <summary>
        /// Computed once from the name in the constructor and never refreshed.
        /// </summary>
        public SolidColorBrush Background { get; }

        private IUnicastGroupManager UnicastGroupManager { get; }

        public ObservableCollection<UnicastGroupItemViewModel> Items { get; }

        public UnicastGroupViewModel(
            UnicastGroup unicastGroup, 
            IUnicastGroupNameToColorMapper colorMapper, 
            IUnicastGroupManager unicastGroupManager,
            IMessageBoxService messageBoxService,
            IEventAggregator eventAggregator, 
            IDispatcherService dispatcherService)
        {
            _messageBoxService = messageBoxService;
            _eventAggregator = eventAggregator;
            _dispatcherService = dispatcherService;
            UnicastGroup = unicastGroup;
            // This event is the only path by which member changes reach Items.
            UnicastGroup.UnicastGroupUpdated += UnicastGroupUpdated;
            UnicastGroupManager = unicastGroupManager;
            Background = new SolidColorBrush(colorMapper.Map(unicastGroup.Name));
            Items = new ObservableCollection<UnicastGroupItemViewModel>(unicastGroup.IPAddresses.Select(u => new UnicastGroupItemViewModel(u)));
        }

        private void UnicastGroupUpdated(object sender, EventArgs e)
        {
            var unicastGroup = (UnicastGroup) sender;
            _dispatcherService.Invoke(() =>
            {
                // Clearing also drops any open placeholder row, so a group update discards a
                // half-typed address.
                Items.Clear();
                Items.AddRange(unicastGroup.IPAddresses.Select(u => new UnicastGroupItemViewModel(u.ToString(CultureInfo.InvariantCulture))));
            });
        }

        public void Autocorrect()
        {
            // ToArray runs the check once, and the same results are both tested and passed to the
            // presenter.
            var results = UnicastGroup.CheckUnicastGroup().ToArray();
            if (results.Any())
            {
                _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(
                    new AutocorrectPresenterViewModel(
                        _eventAggregator,
                        results,
                        UnicastGroupManager,
                        UnicastGroup));
                return;
            }
            // When the check reports nothing, the user gets an informational box instead of a
            // presenter.
            _messageBoxService.Show(
                ExtensionMethods.Localized("NothingToFix"),
                ExtensionMethods.Localized("UnicastGroupOperation"),
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk,
                MessageBoxResult.None);
        }

        public void RemoveUnicastGroup()
        {
            // No is the default button, and only an explicit Yes removes the group.
            if (_messageBoxService.Show(
                ExtensionMethods.Localized("DoYouWantToRemoveUnicastGroup"),
                ExtensionMethods.Localized("UnicastGroupOperation"),
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                UnicastGroupManager.RemoveUnicastGroup(UnicastGroup);
            }
        }

        public void AddDevice()
        {
            // Each call appends another placeholder, so several manual-entry rows can be open at
            // once.
            Items.Add(
                new UnicastGroupItemTemplateViewModel(
                    this,
                    UnicastGroupManager,
                    UnicastGroup,
                    _eventAggregator));
        }

        public void RemoveDevice(UnicastGroupItemViewModel item)
        {
            // A reachable device gets a question naming its address and the group. The unreachable
            // variant names neither.
            var question = UnicastGroupManager.CheckIfDeviceIsReachable(item.IPAddress)
                ? string.Format(ExtensionMethods.Localized("DoYouWantToRemoveDeviceFromUnicastGroup"), item.IPAddress, UnicastGroup.Name)
                : ExtensionMethods.Localized("DoYouWantToRemoveUnreachableDeviceFromUnicastGroup");

            if (_messageBoxService.Show(
                question,
                ExtensionMethods.Localized("UnicastGroupOperation"),
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // Items is not changed here; the row disappears only when the group raises its
                // update event.
                UnicastGroupManager.RemoveUnicastDeviceFromGroup(UnicastGroup, item.IPAddress);
            }
        }
    }
}
