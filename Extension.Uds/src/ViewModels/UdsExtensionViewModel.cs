/*
 * Assembles the extension's three tabs around one shared device, starting on the overview tab, and
 * enables or disables them together when a SwitchToReadWriteEvent arrives.
 */
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using Extension.Uds.Devices;
using System.Collections.Generic;

namespace Extension.Uds.ViewModels
{
    /// <summary>
    /// Its constructor asks for TDev, the concrete device type UdsModule registers, and passes it
    /// on as IUdsDevice.
    /// </summary>
    public class UdsExtensionViewModel<TDev> : UdsExtensionViewModel where TDev : IUdsDevice
    {
        public UdsExtensionViewModel(TDev device, IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer, IDispatcherService dispatcherService) : base(device, eventAggregator, helpDisplayer, dispatcherService)
        {
        }
    }

    public class UdsExtensionViewModel : ExtensionViewModelBase
    {
        public UdsExtensionViewModel(IUdsDevice device, IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer, IDispatcherService dispatcherService)
        {
            var legendViewModel = new LegendViewModel();

            ExtensionTabsViewModels = new List<TabItemViewModelBase>()
            {
                new ChannelsOverviewViewModel(device, helpDisplayer),
                new DetailViewModel(device, dispatcherService),
                new OutputStatusesViewModel(device),
            };
            CurrentViewModel = ExtensionTabsViewModels[0];

            // A payload of true calls SetConfigurationMode(false) and disables each tab; false
            // enables them with SetConfigurationMode(true).
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe((b) =>
            {
                ExtensionTabsViewModels.ForEach(t =>
                {
                    t.SetConfigurationMode(!b);
                    t.IsEnabled = !b;
                });
            });
        }
    }
}
