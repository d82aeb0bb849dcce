/*
 * Published when a lost bus connection is back; true asks the view to change back.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ConnectionRestoredEvent : CompositePresentationEvent<bool>
	{
	}
}
