/*
 * The VCS 4x1 screens: for each channel its status, controller, outputs and inputs tabs.
 */
using System.Collections.Generic;
using Extension.Hvac.ViewModels;
using Extension.Hvac.ViewModels.Inputs;
using Extension.Hvac.ViewModels.Outputs;
using Extension.Vcs.Configuration;
using Extension.Vcs.Devices;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.Vcs.ViewModels
{
    /// <summary>
    /// Holds no state of its own; the constructor fills ExtensionTabsViewModels once.
    /// </summary>
    public class Vcs4x1ViewModel : XcsViewModelBase
    {
        public Vcs4x1ViewModel(IEventAggregator eventAggregator, Vcs4x1Device device, IHelpDisplayer helpDisplayer,
            IDispatcherService dispatcherService) : base(eventAggregator)
        {
            ExtensionTabsViewModels = new List<TabItemViewModelBase>();
            // Tabs are added channel by channel, four per channel, so channel n's tabs sit at
            // indices 4n to 4n+3.
            for (byte channel = 0; channel < Vcs4x1Configuration.NumberOfChannels; channel++)
            {
                // Vcs4x1Device sets HasFans to false, so the status and outputs tabs get false as
                // their fan flag.
                ExtensionTabsViewModels.Add(new HvacStatusViewModel(channel, device, helpDisplayer, device.HasFans));
                // The controller tab is passed "%" as its unit string.
                ExtensionTabsViewModels.Add(new HvacControllerViewModel(channel, device, "%"));
                ExtensionTabsViewModels.Add(new OutputsViewModel(channel, device, dispatcherService, device.HasFans));
                ExtensionTabsViewModels.Add(new MultipleInputsViewModel(channel, Vcs4x1Device.NumberOfInputsPerChannel, device));
            }
        }
    }
}
