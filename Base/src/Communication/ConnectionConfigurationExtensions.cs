/*
 * Turns a saved connection (USB, IP tunnelling, IP routing) into the bus host's parameters for the
 * kind of interface it names.
 */
using System;
using Knx.Falcon;
using lanleLor.Base;

namespace lanleLor.Communication
{
    public static class ConnectionConfigurationExtensions
    {
        public static ConnectorParameters GetConnectorParameters(this ConnectionConfiguration configuration)
        {
            // Several type names map to the same interface kind: two to routing and four to
            // tunnelling.
            switch (configuration.Type)
            {
                case ConnectionType.USB:
                    // The USB device is named by its address, or by the connection's name when the
                    // address is null. An empty address is used as it is.
                    return new UsbConnectorParameters(configuration.Address ?? configuration.Name);
                case ConnectionType.IPRouting:
                case ConnectionType.KnxnetIpRouting:
                    // The individual address is parsed only when one is given; null or empty
                    // passes null.
                    return new IpRoutingConnectorParameters(configuration.Address, configuration.NetworkInterface,
                        string.IsNullOrEmpty(configuration.IndividualAddress) ? null : new IndividualAddress(configuration.IndividualAddress));
                case ConnectionType.IPTunneling:
                case ConnectionType.IpTunneling:
                case ConnectionType.KnxnetIpTunneling:
                case ConnectionType.Ip:
                    // Tunnelling also takes the port and the NAT mode from the configuration.
                    return new IpTunnelingConnectorParameters(configuration.Address, configuration.Port, configuration.NatMode);
                default:
                    throw new NotSupportedException($"Connection {configuration.Name} of type {configuration.Type} names no KNX interface.");
            }
        }
    }
}
