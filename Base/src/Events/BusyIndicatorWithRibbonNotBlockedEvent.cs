/*
 * Shows (true) or hides (false) the busy indicator while leaving the ribbon usable.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class BusyIndicatorWithRibbonNotBlockedEvent : CompositePresentationEvent<bool>
	{
	}
}
