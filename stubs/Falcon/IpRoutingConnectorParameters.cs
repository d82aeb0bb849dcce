// Stand-in for the KNX Falcon SDK (not served): parameters of a KNXnet/IP routing connection.
namespace Knx.Falcon
{
    public class IpRoutingConnectorParameters : ConnectorParameters
    {
        public IpRoutingConnectorParameters(string multicastAddress, string networkInterface, IndividualAddress individualAddress)
        {
            MulticastAddress = multicastAddress;
            NetworkInterface = networkInterface;
            IndividualAddress = individualAddress;
        }

        public string MulticastAddress { get; }

        public string NetworkInterface { get; }

        public IndividualAddress IndividualAddress { get; }

        public override string ToString()
        {
            return $"IP routing {MulticastAddress} on {NetworkInterface} as {IndividualAddress}";
        }
    }
}
