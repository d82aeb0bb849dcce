/*
 * Prism event published with the property name when the device answers with status 129.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Events
{
    public class DaliCommandUnknownEvent : CompositePresentationEvent<string> { }
}
