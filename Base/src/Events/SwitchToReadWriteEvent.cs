/*
 * Published when the access mode changes; the payload is the read-only flag (false: read-write mode).
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class SwitchToReadWriteEvent : CompositePresentationEvent<bool>
	{
	}
}
