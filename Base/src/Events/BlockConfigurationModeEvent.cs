/*
 * Blocks switching to configuration mode; the payload is the message shown when the user tries.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class BlockConfigurationModeEvent : CompositePresentationEvent<string>
	{
	}
}
