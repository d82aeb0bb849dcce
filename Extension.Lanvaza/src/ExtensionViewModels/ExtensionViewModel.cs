/*
 * Builds and owns the extension's tab list, with one tab per channel plus a trailing all-channel
 * overview, and keeps every tab's enabled state in step with a read/write switch event. The
 * constructor only stores services and subscribes to the event. Initialize must be called to
 * create the tabs, and Dispose removes the subscription.
 */
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.ExtensionViewModels.Overview;
using lanleLor.Lanvaza.Interfaces;
using lanleLor.Lanvaza.Model;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Lanvaza.ExtensionViewModels
{
    public class ExtensionViewModel : ExtensionViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IHelpDisplayer _helpDisplayer;
        private readonly SubscriptionToken _switchToReadWriteSubscriptionToken;
        private readonly ICommunicationController _communicationController;

        public ExtensionViewModel(ICommunicationController communicationController, IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer)
        {
            _helpDisplayer = helpDisplayer;
            _eventAggregator = eventAggregator;
            // The event payload is inverted: a true payload disables this view model and every
            // tab, and false enables them.
            _switchToReadWriteSubscriptionToken = eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b =>
            {
                var inEditMode = !b;
                IsEnabled = inEditMode;
                foreach (var tabItemViewModelBase in ExtensionTabsViewModels)
                {
                    tabItemViewModelBase.IsEnabled = inEditMode;
                }
            });
            _communicationController = communicationController;
        }

        internal void Initialize(byte numberOfChannels, IOperationCreator operationCreator, IEnumerable<ScenesConfiguration> scenesConfigurations, SupportedFeatures supportedFeatures)
        {
            // Channel tabs come first in channel order, and the collection initializer appends the
            // overview, so three channels give ch0, ch1, ch2, overview. When scenes are supported,
            // scenesConfigurations must hold at least numberOfChannels entries, because ElementAt
            // picks entry ch.
            ExtensionTabsViewModels = new List<TabItemViewModelBase>(Enumerable.Range(0, numberOfChannels).Select(ch =>
            {
                var sceneConfig = supportedFeatures.Scenes ? scenesConfigurations.ElementAt(ch) : (ScenesConfiguration)new UnavailableSceneConfiguration();
                return new ChannelViewModel((byte)ch, _communicationController, sceneConfig, operationCreator, supportedFeatures, _helpDisplayer);

            })) { new AllChannelOverviewViewModel(numberOfChannels, _communicationController, operationCreator, supportedFeatures) };
            // Selects channel 0's tab, or the overview when numberOfChannels is 0.
            CurrentViewModel = ExtensionTabsViewModels.First();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Uses the token kept from the constructor, so only this subscription is removed.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_switchToReadWriteSubscriptionToken);
        }
    }
}
