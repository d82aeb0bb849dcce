/*
 * Base class for extension view models. When given an event aggregator, it applies each
 * SwitchToReadWriteEvent to every tab: configuration mode and the enabled state are both set to
 * the inverted payload, so a true payload disables the tabs. The parameterless constructor
 * subscribes to nothing.
 */
using lanleLor.Base.Events;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.Hvac.ViewModels
{
    public abstract class XcsViewModelBase : ExtensionViewModelBase
    {
        protected XcsViewModelBase()
        {}

        protected XcsViewModelBase(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b =>
            {
                ExtensionTabsViewModels.ForEach(t=>
                {
                    t.SetConfigurationMode(!b);
                    t.IsEnabled = !b;
                });
            });
        }
    }
}
