/*
 * Asks the settings page to apply the edited settings.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ApplySettingsEvent : CompositePresentationEvent<bool>
	{
	}
}
