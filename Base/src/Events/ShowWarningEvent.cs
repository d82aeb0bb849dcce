/*
 * Asks the main window to show a warning message.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ShowWarningEvent : CompositePresentationEvent<string>
	{
	}
}
