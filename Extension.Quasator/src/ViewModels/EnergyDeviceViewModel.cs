/*
 * Builds the tabs that every energy device view shares: a reset view model chosen by whether the
 * device has switches, and a Metering tab and a Values tab that both reference it. It also
 * subscribes so that read-write mode disables the view and its tabs. The generic subclass only
 * narrows the device type that is passed in.
 */
using System.Collections.Generic;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Localization;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Quasator.ViewModels
{
    public abstract class EnergyDeviceViewModel<TDev> : EnergyDeviceViewModel where TDev : IEnergyDevice
    {
        protected EnergyDeviceViewModel(TDev energyDevice, IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer) : base(energyDevice, eventAggregator, helpDisplayer)
        {
        }
    }

    public abstract class EnergyDeviceViewModel : ExtensionViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;

        protected ResetingMetersViewModel ResetingMetersViewModel { get; }

        protected EnergyDeviceViewModel(IEnergyDevice energyDevice, IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer)
        {
            _eventAggregator = eventAggregator;

            // Devices with switches get the subclass that adds switch commands. The same instance
            // is handed to every tab, so all tabs share one reset state.
            ResetingMetersViewModel = energyDevice.HasSwitches ? 
                (ResetingMetersViewModel)new ResetingMetersAndSwitchingViewModel(energyDevice) : new ResetingMetersViewModel(energyDevice);
            
            ExtensionTabsViewModels = new List<TabItemViewModelBase>
            {
                new MetricsViewModel(energyDevice, helpDisplayer)
                {
                        Caption = LocalizableStrings.Messages["Metering"].ToString(),
                        ResetAndControlViewModel = ResetingMetersViewModel
                },
                new ValuesViewModel(energyDevice)
                {
                        Caption = LocalizableStrings.Messages["Values"].ToString(),
                        ResetAndControlViewModel = ResetingMetersViewModel
                }
            };

            // The loop reads ExtensionTabsViewModels at the moment the event fires, so tabs that
            // derived constructors append later are also toggled. A payload of true disables the
            // view and tabs, and false enables them.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b => {
                IsEnabled = !b;
                foreach (var tabitem in ExtensionTabsViewModels)
                {
                    tabitem.IsEnabled = !b;
                }
            });
            // Metering is the first entry in the list, so it is the tab shown at start.
            CurrentViewModel = ExtensionTabsViewModels[0];
        }
    }
}
