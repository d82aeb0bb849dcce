/*
 * Published when an update starts (true) or ends (false).
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class UpdateEvent : CompositePresentationEvent<bool>
	{
	}
}
