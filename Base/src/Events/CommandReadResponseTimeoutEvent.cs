/*
 * A Prism aggregator event that carries one string payload to its subscribers.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class CommandReadResponseTimeoutEvent : CompositePresentationEvent<string>
	{
	}
}
