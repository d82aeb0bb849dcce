/*
 * Base for the read event arguments here, carrying the channel the data belongs to.
 */
using System;

namespace lanleLor.Talmevio.Events
{
    public abstract class DataReceivedEventArgsBase : EventArgs
    {
        public byte Channel { get; }

        protected DataReceivedEventArgsBase(byte channel)
        {
            Channel = channel;
        }
    }
}
