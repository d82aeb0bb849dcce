/*
 * Prism event that carries a GroupChangedEventArgs payload.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Events
{
    internal class DaliGroupChangedEvent : CompositePresentationEvent<GroupChangedEventArgs> {}
}
