/*
 * Closes the connection without asking the user; true asks the view to change panels.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class SilentDisconnectEvent : CompositePresentationEvent<bool>
	{
	}
}
