using System.Collections.Generic;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using Extension.LightDevices.Interfaces;
using lanleLor.Base.Interfaces;

namespace Extension.LightDevices.ViewModels
{
    /// <summary>
    /// Generic viewmodel base class for TALMEVIO devices.
    /// </summary>
    public class TalmevioViewModel<TDev> : PureTalmevioViewModel where TDev : ITalmevioDevice
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="device">The device controlled by this viewmodel.</param>
        /// <param name="dispatcherService">The service providing dispatching functionality.</param>
        /// <param name="helpDisplayer">The help service.</param>
        /// <param name="eventAggregator">The event aggregator used by the PRISM modular framework.</param>
        public TalmevioViewModel(TDev device, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer, IEventAggregator eventAggregator) :
            base(device, dispatcherService, helpDisplayer, eventAggregator)
        {
        }
    }

    /// <summary>
    /// Base viewmodel class for TALMEVIO devices.
    /// </summary>
    public abstract class PureTalmevioViewModel : ExtensionViewModelBase
    {
        protected ITalmevioDevice Device { get; }

        protected PureTalmevioViewModel(ITalmevioDevice device, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer, IEventAggregator eventAggregator)
        {
            Device = device;

            ExtensionTabsViewModels = new List<TabItemViewModelBase> { new LrxAllViewModel(0, device, dispatcherService, helpDisplayer, eventAggregator) };
            for (byte i = 0; i < device.NumberOfOutputs; i++)
            {
                ExtensionTabsViewModels.Add(new OutputViewModel(i, device, helpDisplayer, eventAggregator));
            }
            CurrentViewModel = ExtensionTabsViewModels[0];
        }
    }
}
