/*
 * Specialises the overview container base below for a DGSX device type T. The base builds one
 * overview view per DALI output and schedules cyclic refresh for the selected output.
 */
using Extension.Dgsx.Interfaces;
using Extension.Dgsx.ViewModels.PureViewModels;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dgsx.ViewModels
{
    public class DgsX6411OverviewContainerViewModel<T> : OverviewContainerViewModelBase where T : IDgsxDevice
    {
        public DgsX6411OverviewContainerViewModel(T daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer) : base(daliDevice, eventAggregator, dispatcherService, helpDisplayer)
        {
        }
    }
}
