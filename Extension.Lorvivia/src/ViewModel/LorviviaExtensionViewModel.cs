/*
 * Hosts the extension's tabs. The constructor hands each tab the communication controller, orders
 * the tabs by Priority, enters the first one and keeps every tab's configuration mode in step with
 * SwitchToReadWriteEvent. Initialize, called once the connection caches are filled, decides from
 * the device's access mode whether configuration is allowed. It then replays every cached reply
 * into each tab that implements IResponseDispatcher and passes the raw dictionaries to the
 * OperationViewModel, if one exists. Dispose unsubscribes from the event and drops the tabs.
 */
using Microsoft.Practices.Prism.Events;
using System.Linq;
using System.Collections.Generic;
using lanleLor.Utils;
using lanleLor.Base.Events;
using lanleLor.Base.ViewModels;
using lanleLor.Base.Interfaces;
using Extension.Lorvivia.Communication;
using Extension.Lorvivia.Interfaces;
using Service = Extension.Lorvivia.Model.Service;


namespace Extension.Lorvivia.ViewModel
{
    public class LorviviaExtensionViewModel : ExtensionViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly SubscriptionToken _subscriptionToken;
        private readonly IAccessModeController _accessModeController;

        public LorviviaExtensionViewModel(IEnumerable<LorviviaExtensionTabViewModel> tabs, ILorviviaCommunicationController lorviviaCommunicationController,
                                      IEventAggregator eventAggregator, IAccessModeController accessModeController)
        {
            _accessModeController = accessModeController;
            // OrderBy is stable, so tabs with equal Priority keep their injected order;
            // ElementAt(0) throws if no tabs were registered.
            tabs.ForEach(t => t.Initialize(lorviviaCommunicationController));
            ExtensionTabsViewModels = new List<TabItemViewModelBase>(tabs.OrderBy(t => t.Priority));
            CurrentViewModel = ExtensionTabsViewModels.ElementAt(0);
            CurrentViewModel.OnEnter();

            _eventAggregator = eventAggregator;
            // The token is kept so that Dispose can remove this subscription.
            _subscriptionToken = _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(HandleSwitchReadWriteMode);
        }

        /// <summary>
        /// Each tab gets the negated flag, so a read-only value of false turns configuration mode
        /// on.
        /// </summary>
        private void HandleSwitchReadWriteMode(bool isInReadOnly)
        {
            foreach (var extensionTab in ExtensionTabsViewModels)
            {
                extensionTab.SetConfigurationMode(!isInReadOnly);
            }
        }

        public void Initialize(Dictionary<Model.Services.DeviceService, IEnumerable<byte>> etsData, Dictionary<Model.Services.DbService, IEnumerable<byte>> initialData)
        {
            // Only the first reply byte is used, and only ReadWrite permits configuration; a
            // missing access-mode entry or an empty reply throws.
            var accessModeRaw = (Model.AccessMode)(etsData[Model.Services.DeviceService.GetLanleLorAccessMode].ElementAt(0));
            _accessModeController.ConfigurationModeIsAllowed = accessModeRaw == Model.AccessMode.ReadWrite;

            foreach (var extensionTab in ExtensionTabsViewModels)
            {
                if (!(extensionTab is IResponseDispatcher dispatcher))
                    continue;

                // Database replies are dispatched before device-service replies; keys are passed
                // as their byte value, and the tab casts them back.
                foreach (var dbProperty in initialData)
                {
                    dispatcher.HandleResponse(Service.DbService, (byte)(dbProperty.Key), dbProperty.Value);
                }

                foreach (var deviceProperty in etsData)
                {
                    dispatcher.HandleResponse(Service.DeviceService, (byte)(deviceProperty.Key), deviceProperty.Value);
                }
            }

            // OperationViewModel receives the whole dictionaries in addition to any dispatched
            // replies; if no such tab exists, the method returns here.
            var generalInformationViewModel = ExtensionTabsViewModels.FirstOrDefault(vm => vm is OperationViewModel);
            if (!(generalInformationViewModel is OperationViewModel operationViewModel))
                return;
            operationViewModel.Initialize(etsData, initialData);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Unsubscribes before the list is cleared and nulled, because
            // HandleSwitchReadWriteMode iterates ExtensionTabsViewModels without a null check.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_subscriptionToken);
            ExtensionTabsViewModels?.Clear();
            ExtensionTabsViewModels = null;
            CurrentViewModel = null;
        }
    }
}
