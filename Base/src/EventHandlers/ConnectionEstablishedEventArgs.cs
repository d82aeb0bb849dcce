/*
 * Raised when a device connection is open: the device's address, type and application version,
 * and whether it answered with an application object.
 */
using System;

namespace lanleLor.Base.EventHandlers
{
    public class ConnectionEstablishedEventArgs : EventArgs
    {
        public ConnectionEstablishedEventArgs(string address, ushort deviceType, string applicationVersion, bool deviceHasAnApplicationObject)
        {
            Address = address;
            DeviceType = deviceType;
            ApplicationVersion = applicationVersion;
            DeviceHasAnApplicationObject = deviceHasAnApplicationObject;
        }

        public string Address { get; }
        public ushort DeviceType { get; }
        public string ApplicationVersion { get; }
        public bool DeviceHasAnApplicationObject { get; }
    }
}
