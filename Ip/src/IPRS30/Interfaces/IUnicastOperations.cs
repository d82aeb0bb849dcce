/*
 * The XML-RPC methods of a device's unicast table. No device class of this part reads the table
 * over XML-RPC yet (the simulated device keeps it in memory), so no method is declared.
 */
using CookComputing.XmlRpc;

namespace lanleLor.Ip.IPRS30.Interfaces
{
    public interface IUnicastOperations : IXmlRpcProxy
    {
    }
}
