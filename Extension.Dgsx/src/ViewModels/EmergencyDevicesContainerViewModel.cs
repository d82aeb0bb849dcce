/*
 * Passes an IDgsxDevice of type T, the event aggregator and the dispatcher to the base container,
 * then sets the localised "Emergency" message as the caption.
 */
using Extension.DALI.Localization;
using Extension.Dgsx.Interfaces;
using Extension.Dgsx.ViewModels.PureViewModels;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dgsx.ViewModels
{
    public class EmergencyDevicesContainerViewModel<T> : EmergencyDevicesContainerViewModelBase
        where T : IDgsxDevice
    {
        public EmergencyDevicesContainerViewModel(T daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService)
            : base(daliDevice, eventAggregator, dispatcherService)
        {
            Caption = LocalizableStrings.Messages["Emergency"].ToString();
        }
    }
}
