/*
 * Assembles the DALI extension base from five tab view models: general, outputs, overview
 * container, details container and emergency devices. Every one is typed to the same DGSX device
 * type T, so all tabs work on one device model.
 */
using Microsoft.Practices.Prism.Events;
using Extension.Dali.ViewModels;
using Extension.DALI.ViewModels;
using Extension.Dgsx.Interfaces;
using Extension.Dgsx.ViewModels.PureViewModels;


namespace Extension.Dgsx.ViewModels
{
    internal class DgsX6411ExtensionViewModel<T> : DaliExtensionViewModelBase where T : IDgsxDevice
    {
        /// <summary>
        /// Every argument goes straight to the base constructor in the order received, and no state
        /// is kept in this class.
        /// </summary>
        public DgsX6411ExtensionViewModel(IEventAggregator eventAggregator, DaliGeneralTabViewModel<T> generalViewModelBase, DaliOutputsViewModel<T> daliOutputsViewModel, DgsX6411OverviewContainerViewModel<T> dgsX6411OverviewContainerViewModel, DgsX6411DeviceDetailsContainerViewModel<T> detailsContainerViewModel, EmergencyDevicesContainerViewModel<T> emergencyDevicesContainerViewModel) : base(eventAggregator, generalViewModelBase, daliOutputsViewModel, dgsX6411OverviewContainerViewModel, detailsContainerViewModel, emergencyDevicesContainerViewModel)
        {
        }
    }
}
