/*
 * Produces ten fake IPR/S 3.1.1 devices without any network traffic, raising
 * IPDeviceDiscoveredEvent once for each so the rest of the tool can be exercised. It never matches
 * a broadcast response and cannot create devices on demand.
 */
using System;
using System.Net;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Interfaces;
using lanleLor.Utils;

namespace lanleLor.Ip.IPDiscoverers
{
    public class Iprs311SimulatedDeviceDiscoverer : ISpecificIpDiscoverer
    {
        public event EventHandler<IpDeviceDiscoveredEventArgs> IPDeviceDiscoveredEvent;

        public IIpDiscoverer IPDiscoverer { get; set; }

        public DeviceType DeviceType { get { return DeviceType.Iprs311; } }

        public void Discover(IPAddress localIpAddress, IUdpCustomClient udpCustomClient)
        {
            // With i from 0 to 9, the last IP octet runs from 2 to 11, the last MAC byte from 00
            // to 09 and the last part of the individual address from 1 to 10.
            for (var i = 0; i < 10; ++i)
            {
                var device = new Iprs311SimulatedDevice(IPAddress.Parse(string.Format("192.168.1.{0}", i + 2)), new MACAddress(string.Format("00:01:02:03:04:{0}", i.ToString("X2")))) { DeviceName = string.Format("Simulated DRAVEVIO IPR/S 3.1.1 #{0}", i), IndividualAddress = new IndividualAddress(string.Format("11.11.{0}", i + 1)) };
                // A handler must be subscribed before Discover is called, because the event is
                // invoked without a null check.
                IPDeviceDiscoveredEvent(this, new IpDeviceDiscoveredEventArgs(device));
            }
        }

        public bool InitialAccept(string response)
        {
            return false;
        }

        public bool SendDiscoveryString { get; private set; }
        public string DiscoveryString { get; private set; }
        public byte[] DiscoveryBytes { get; private set; }
        public ushort DiscoveryDestinationPort { get; private set; }
        public IpDevice GetNewDeviceInstance()
        {
            // Devices of this kind exist only through Discover, so this always throws.
            throw new NotSupportedException();
        }
    }
}
