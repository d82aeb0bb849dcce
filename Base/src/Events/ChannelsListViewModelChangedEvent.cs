/*
 * Published when the loaded extension's channel list changes; null when no extension is loaded.
 */
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ChannelsListViewModelChangedEvent : CompositePresentationEvent<ChannelsListViewModel>
	{
	}
}
