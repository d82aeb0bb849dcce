/*
 * Carries a device that a discoverer has found.
 */
using System;

namespace lanleLor.Ip.Interfaces
{
    public class IpDeviceDiscoveredEventArgs : EventArgs
    {
        public IpDeviceDiscoveredEventArgs(IIPDevice device)
        {
            Device = device;
        }

        public IIPDevice Device { get; }
    }
}
