/*
 * Prism event whose payload is a pair of bytes.
 */
using Microsoft.Practices.Prism.Events;
using System;

namespace lanleLor.Talmevio.Communication.Events
{
    public class DaliSwapBallastsEvent : CompositePresentationEvent<Tuple<byte, byte>>
    {
    }
}
