/*
 * Published when the configuration notification has been dealt with.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ConfigurationNotificationCompleted : CompositePresentationEvent<bool>
	{
	}
}
