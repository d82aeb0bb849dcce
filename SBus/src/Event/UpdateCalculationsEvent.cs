/*
 * A Prism aggregator event with an untyped object payload; it adds no members of its own.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.SBus.Event
{
    public class UpdateCalculationsEvent : CompositePresentationEvent<object>
    {

    }
}
