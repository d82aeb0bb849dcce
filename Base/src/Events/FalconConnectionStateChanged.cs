/*
 * Published when a bus connection opens (true) or closes (false).
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class FalconConnectionStateChanged : CompositePresentationEvent<bool>
	{
	}
}
