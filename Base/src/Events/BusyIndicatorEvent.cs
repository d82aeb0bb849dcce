/*
 * Shows (true) or hides (false) the busy indicator. The payload is a one-item tuple; Publish(bool)
 * wraps the flag.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class BusyIndicatorEvent : CompositePresentationEvent<Tuple<bool>>
	{
		public void Publish(bool isBusy)
		{
			Publish(Tuple.Create(isBusy));
		}
	}
}
