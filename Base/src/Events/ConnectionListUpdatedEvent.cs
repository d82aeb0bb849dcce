/*
 * Published when the list of bus connections has been updated.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ConnectionListUpdatedEvent : CompositePresentationEvent<bool>
	{
	}
}
