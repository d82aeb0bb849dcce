/*
 * Restarts the timer that disconnects an idle connection.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ResetDisconnectTimerEvent : CompositePresentationEvent<bool>
	{
	}
}
