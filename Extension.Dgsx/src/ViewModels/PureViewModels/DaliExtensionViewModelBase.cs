/*
 * Builds the top-level view model for a DALI extension. It holds five tab view models in a fixed
 * order and opens on the first one. Whenever the read-only/read-write event fires, it switches its
 * own enabled state and the outputs tab's configuration mode. The subscription made in the
 * constructor is released again in Dispose.
 */
using System;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using Extension.DALI.ViewModels;
using Extension.Dgsx.Interfaces;
using Extension.Dgsx.Utils;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    internal abstract class DaliExtensionViewModelBase : lanleLor.Base.ViewModels.ExtensionViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly SubscriptionToken _switchToReadWriteSubscriptionToken;
        private readonly DaliOutputsViewModel _dgsX6411DaliOutputsViewModel;

        protected DaliExtensionViewModelBase(
            IEventAggregator eventAggregator,
            DeviceGeneralTabViewModelBase generalViewModelBase,
            DaliOutputsViewModel dgsX6411DaliOutputsViewModel,
            OverviewContainerViewModelBase dgsX6411OverviewContainerViewModelBase,
            DevicesDetailsContainerViewModelBase detailsContainerViewModelBase,
            EmergencyDevicesContainerViewModelBase emergencyDevicesContainerViewModel)
        {
            _eventAggregator = eventAggregator;
            _dgsX6411DaliOutputsViewModel = dgsX6411DaliOutputsViewModel;
            // The token is stored so that Dispose can remove exactly this subscription from the
            // shared event aggregator.
            _switchToReadWriteSubscriptionToken = _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(
                isInReadOnlyMode =>
                {
                    // The payload is true for read-only. The view model is therefore enabled only
                    // in read-write mode, and the outputs tab receives the same flag.
                    IsEnabled = !isInReadOnlyMode;
                    _dgsX6411DaliOutputsViewModel.SetConfigurationMode(IsEnabled);
                });
            Logger.GetLogger().LogInfo($"DaliExtensionViewModelBase.Thread.Culture: {Thread.CurrentThread.CurrentCulture}, caption: {Caption}");
            // The list order sets the tab order. Index 0 is the general tab, which is selected as
            // the initial view just below.
            ExtensionTabsViewModels = new System.Collections.Generic.List<lanleLor.Base.ViewModels.TabItemViewModelBase>()
            {
                generalViewModelBase,
                dgsX6411DaliOutputsViewModel,
                dgsX6411OverviewContainerViewModelBase,
                detailsContainerViewModelBase,
                emergencyDevicesContainerViewModel,
            };

            CurrentViewModel = ExtensionTabsViewModels[0];
        }

        public override void Dispose()
        {
            base.Dispose();
            // Unsubscribing stops the lambda from changing IsEnabled or the outputs view model's
            // configuration mode once this instance has been disposed.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_switchToReadWriteSubscriptionToken);
        }
    }
}
