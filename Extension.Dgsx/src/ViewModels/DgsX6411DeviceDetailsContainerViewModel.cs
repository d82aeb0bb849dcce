/*
 * Binds the device-details container base to a DGSX device type T. The device, event aggregator
 * and dispatcher are passed to the base unchanged, and no behaviour is added here.
 */
using Extension.Dgsx.Interfaces;
using Extension.Dgsx.ViewModels.PureViewModels;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;


namespace Extension.Dgsx.ViewModels
{
    public class DgsX6411DeviceDetailsContainerViewModel<T> : DevicesDetailsContainerViewModelBase where T : IDgsxDevice
    {
        public DgsX6411DeviceDetailsContainerViewModel(T daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService) : base(daliDevice, eventAggregator, dispatcherService)
        {
        }
    }
    
}
