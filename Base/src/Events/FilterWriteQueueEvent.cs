/*
 * Carries a predicate over the names of the writes waiting in the write queue: the writes it
 * matches are superseded by the write about to be queued.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class FilterWriteQueueEvent<T> : CompositePresentationEvent<Predicate<T>>
	{
	}
}
