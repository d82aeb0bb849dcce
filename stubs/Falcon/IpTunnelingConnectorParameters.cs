// Stand-in for the KNX Falcon SDK (not served): parameters of a KNXnet/IP tunnelling interface.
namespace Knx.Falcon
{
    public class IpTunnelingConnectorParameters : ConnectorParameters
    {
        public IpTunnelingConnectorParameters(string hostAddress, ushort port, bool natMode)
        {
            HostAddress = hostAddress;
            Port = port;
            NatMode = natMode;
        }

        public string HostAddress { get; }

        public ushort Port { get; }

        public bool NatMode { get; }

        public override string ToString()
        {
            return $"IP tunnelling {HostAddress}:{Port}{(NatMode ? " (NAT)" : string.Empty)}";
        }
    }
}
