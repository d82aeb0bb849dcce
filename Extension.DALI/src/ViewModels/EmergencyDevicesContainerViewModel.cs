/*
 * Provides a concrete, generic form of the emergency device container for any IDaliDevice type,
 * passing the device, event aggregator and dispatcher straight to the base view model.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.ViewModels;
using Microsoft.Practices.Prism.Events;
using IDispatcherService = lanleLor.Base.Interfaces.IDispatcherService;

namespace Extension.Dali.ViewModels
{
    public class EmergencyDevicesContainerViewModel<T> : EmergencyDevicesContainerViewModelBase
        where T : IDaliDevice
    {
        public EmergencyDevicesContainerViewModel(T daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService)
            : base(daliDevice, eventAggregator, dispatcherService)
        {
            // The caption comes from the localized message table under the Emergency key.
            Caption = LocalizableStrings.Messages["Emergency"].ToString();
        }
    }
}
