/*
 * Keeps the demo tab header's channels list in step with the list published by
 * SimulationSetupViewModel.ShowPanel; each publish replaces the previous list.
 */
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels
{
    /// <summary>
    /// Represents View Model for demo tab header
    /// </summary>
    public class SimulationTabHeaderViewModel : TabHeaderViewModelBase
    {
        /// <inheritdoc />
        public SimulationTabHeaderViewModel(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<Base.Events.SimulationChannelsListViewModelChangedEvent>().Subscribe(vm =>
            {
                ChannelsList = vm;
            });
        }
    }
}
