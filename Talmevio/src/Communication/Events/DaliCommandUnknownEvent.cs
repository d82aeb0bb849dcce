/*
 * Prism event whose payload is the name of the rejected property.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Events
{
    public class DaliCommandUnknownEvent : CompositePresentationEvent<string>
    {
    }
}
