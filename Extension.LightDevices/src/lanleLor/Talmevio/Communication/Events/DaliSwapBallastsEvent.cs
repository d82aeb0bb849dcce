/*
 * Prism event whose payload is a pair of bytes.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Events
{
    public class DaliSwapBallastsEvent : CompositePresentationEvent<Tuple<byte, byte>>
    {
    }
}
