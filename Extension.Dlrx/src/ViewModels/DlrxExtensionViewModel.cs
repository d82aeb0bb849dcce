/*
 * Closes the generic Dlrx view model over a device type T, so the container can resolve the
 * general tab and DALI outputs view models built for that same T and pass them to the base.
 */
using Extension.Dlrx.Interfaces;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dlrx.ViewModels
{
    /// <summary>
    /// A extension data model 
    /// </summary>
    public class DlrxExtensionViewModel<T> : DlrxExtensionPureViewModel where T : IDlrxDevice
    {
        public DlrxExtensionViewModel(T device, IEventAggregator eventAggregator, DlrxGeneralTabViewModel<T> deviceGeneralTabView, DlrxDaliOutputsViewModel<T> dlrxDaliOutputsViewModel, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer)
            : base(device, eventAggregator, deviceGeneralTabView, dlrxDaliOutputsViewModel, dispatcherService, helpDisplayer)
        {
        }
    }
}
