/*
 * Asks the main window to show an error message.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ShowErrorEvent : CompositePresentationEvent<string>
	{
	}
}
