/*
 * Raised when the device connection has been closed.
 */
using System;

namespace lanleLor.Base.EventHandlers
{
    public class ConnectionClosedEventArgs : EventArgs
    {
    }
}
