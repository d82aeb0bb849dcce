/*
 * Asks the main window to show the overview panel (no payload: null).
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class OpenOverviewDialog : CompositePresentationEvent<object>
	{
	}
}
