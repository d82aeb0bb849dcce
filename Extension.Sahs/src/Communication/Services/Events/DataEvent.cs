/*
 * Wraps a raw byte array as an event payload; RevokeEvent is a Prism event carrying a bool.
 */
using Microsoft.Practices.Prism.Events;

namespace Extension.Elvotix.Communication.Services.Events
{
    public class DataEvent
    {
        public DataEvent(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }

    public class RevokeEvent : CompositePresentationEvent<bool>
    {
    }
}
