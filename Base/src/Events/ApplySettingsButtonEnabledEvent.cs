/*
 * Tells whether the settings page has edits to apply.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ApplySettingsButtonEnabledEvent : CompositePresentationEvent<bool>
	{
	}
}
