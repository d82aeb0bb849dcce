/*
 * Prism event whose payload is a byte paired with a bool.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Events
{
    public class DaliErrorEvent : CompositePresentationEvent<Tuple<byte, bool>>
    {
    }
}
