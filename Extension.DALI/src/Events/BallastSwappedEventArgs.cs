/*
 * Immutable event data naming a channel plus source and destination bytes for a swap, all fixed by
 * the constructor.
 */
using System;

namespace Extension.DALI.Events
{
    public class BallastSwappedEventArgs : EventArgs
    {

        public BallastSwappedEventArgs(byte channel, byte source, byte destination)
        {
            Channel = channel;
            Source = source;
            Destination = destination;
        }

        public byte Channel { get; }
        public byte Source { get; }
        public byte Destination { get; }
    }
}
