/*
 * Published when a simulated device is connected (true) or disconnected (false).
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class SimulationConnectionStateChangedEvent : CompositePresentationEvent<bool>
	{
	}
}
