/*
 * Prism event whose payload pairs a byte with a boolean.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Events
{
    public class DaliErrorEvent: CompositePresentationEvent<System.Tuple<byte, bool>>
    {

    }
}
