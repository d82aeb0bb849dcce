/*
 * Asks the main window to show an information message.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ShowInfoEvent : CompositePresentationEvent<string>
	{
	}
}
