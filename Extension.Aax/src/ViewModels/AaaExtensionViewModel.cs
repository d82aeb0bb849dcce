/*
 * Binds the shared extension view model to Aaa212Device; the constructor only forwards its
 * dependencies, so all tab and event behavior comes from the generic base.
 */
using lanleLor.Aax.Devices;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Aax.ViewModels
{
    public class AaaExtensionViewModel : AaxExtensionViewModel<Aaa212Device>
    {
        public AaaExtensionViewModel(Aaa212Device device, IEventAggregator eventAggregator, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer) : base(device, eventAggregator, dispatcherService, helpDisplayer)
        {
        }
    }
}
