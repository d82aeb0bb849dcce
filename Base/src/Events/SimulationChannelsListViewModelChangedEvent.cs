/*
 * Published when the simulated device's channel list changes; null when none is loaded.
 */
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class SimulationChannelsListViewModelChangedEvent : CompositePresentationEvent<ChannelsListViewModel>
	{
	}
}
