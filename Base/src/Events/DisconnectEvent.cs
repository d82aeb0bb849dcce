/*
 * Published after the connection to a device has been closed.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class DisconnectEvent : CompositePresentationEvent<DisconnectEventArgs>
	{
	}
}
