/*
 * Builds the extension's tab list with a single channel tab that shares the injected device and
 * help service, and makes that tab current, so index 0 always exists when CurrentViewModel is set.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.EnOcean.Model;

namespace lanleLor.EnOcean.ViewModels
{
    public class EgaExtensionViewModel : ExtensionViewModelBase
    {
        public EgaExtensionViewModel(IEgaDevice device, IHelpDisplayer helpDisplayer)
        {
            ExtensionTabsViewModels = new System.Collections.Generic.List<TabItemViewModelBase>() { 
                                                                                            new EgaChannelViewModel(device, helpDisplayer) 
                                                                                        };

            CurrentViewModel = ExtensionTabsViewModels[0];
        }
    }
}
