/*
 * Switches how writes wait for the write queue.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class SwitchWaitForWriteQueueEvent : CompositePresentationEvent<SwitchWaitForWriteQueueStates>
	{
	}
}
