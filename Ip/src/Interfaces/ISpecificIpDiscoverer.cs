/*
 * Finds the devices of one type: sends its request through the given UDP client from the given
 * local address, recognises the responses of its devices and announces each device found.
 */
using System;
using System.Net;
using lanleLor.Ip.Devices;

namespace lanleLor.Ip.Interfaces
{
    public interface ISpecificIpDiscoverer
    {
        event EventHandler<IpDeviceDiscoveredEventArgs> IPDeviceDiscoveredEvent;

        IIpDiscoverer IPDiscoverer { get; set; }

        DeviceType DeviceType { get; }

        void Discover(IPAddress localIpAddress, IUdpCustomClient udpCustomClient);

        bool InitialAccept(string response);

        bool SendDiscoveryString { get; }
        string DiscoveryString { get; }
        byte[] DiscoveryBytes { get; }
        ushort DiscoveryDestinationPort { get; }

        IpDevice GetNewDeviceInstance();
    }
}
