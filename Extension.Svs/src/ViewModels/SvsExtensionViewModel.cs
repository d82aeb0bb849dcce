/*
 * Builds the extension's view model with a single device tab and opens the help page for the
 * connected model. The generic subclass lets the container resolve it with the concrete device
 * type registered in SvsModule. The base makes that one tab current and picks HelpFilesPattern
 * index 1 for the 640 model, index 0 otherwise.
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Svs.Device;

namespace lanleLor.Svs.ViewModels
{
    public class SvsExtensionViewModel<TDev> : SvsExtensionViewModel where TDev : ISvsDevice
    {
        public SvsExtensionViewModel(TDev device, IHelpDisplayer helpDisplayer) : base(device, helpDisplayer)
        {
        }
    }

    public abstract class SvsExtensionViewModel : ExtensionViewModelBase
    {
        protected ISvsDevice Device
        {
            get;
        }

        protected SvsExtensionViewModel(ISvsDevice device, IHelpDisplayer helpDisplayer)
        {
            Device = device;
            ExtensionTabsViewModels = new List<TabItemViewModelBase> {new SvsDeviceViewModel(device)};
            CurrentViewModel = ExtensionTabsViewModels[0];
            helpDisplayer.DisplayHelp(
                Device.Is640Version ?
                    helpDisplayer.HelpUtils.GetHelpSource(SvsConsts.HelpFilesPattern[1]) :
                    helpDisplayer.HelpUtils.GetHelpSource(SvsConsts.HelpFilesPattern[0]));
        }
    }
}
