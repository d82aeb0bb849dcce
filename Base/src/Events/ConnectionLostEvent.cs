/*
 * Published when the bus connection is lost; true asks the view to change to the connection panel.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ConnectionLostEvent : CompositePresentationEvent<bool>
	{
	}
}
