/*
 * Creates XML-RPC proxies for the firmware operations and the unicast operations of the device at
 * a given IP address.
 */
using System.Net;
using lanleLor.Ip.IPRS30.Interfaces;

namespace lanleLor.Ip.Communication
{
    public interface IIprs3xxOperationsFactory
    {
        IFirmwareOperations CreateFirmwareOperationsXmlRpcProxy(IPAddress ipAddress);
        IUnicastOperations CreateUnicastOperationsXmlRpcProxy(IPAddress ipAddress);
    }
}
