/*
 * Asks the main window to show the licence panel (no payload: null).
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class OpenLicenseDialog : CompositePresentationEvent<object>
	{
	}
}
