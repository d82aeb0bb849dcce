/*
 * Creates the XML-RPC proxies of a device at http://<device address>:<port>/, the port taken from
 * the setting IpDevicesXmlRpcPort.
 */
using System.Net;
using CookComputing.XmlRpc;
using lanleLor.Configuration;
using lanleLor.Ip.IPRS30.Interfaces;

namespace lanleLor.Ip.Communication
{
    public class Iprs3xxOperationsFactory : IIprs3xxOperationsFactory
    {
        public const string PortSetting = "IpDevicesXmlRpcPort";
        /// <summary>
        /// Proxy timeout in milliseconds, so each XML-RPC call may take up to 100 seconds.
        /// </summary>
        private const int Timeout = 100000;

        private readonly ISettingsManager _settingsManager;

        public Iprs3xxOperationsFactory(ISettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public IFirmwareOperations CreateFirmwareOperationsXmlRpcProxy(IPAddress ipAddress)
        {
            return Create<IFirmwareOperations>(ipAddress);
        }

        public IUnicastOperations CreateUnicastOperationsXmlRpcProxy(IPAddress ipAddress)
        {
            return Create<IUnicastOperations>(ipAddress);
        }

        /// <summary>
        /// Builds a new proxy on every call, so the port setting is read each time and a changed
        /// value applies to the next proxy. 8080 is passed to GetValue as the fallback value.
        /// </summary>
        private T Create<T>(IPAddress ipAddress) where T : IXmlRpcProxy
        {
            var proxy = XmlRpcProxyGen.Create<T>();
            // The URL ends with a slash and has no path, so the device serves both operation
            // interfaces at its root.
            proxy.Url = $"http://{ipAddress}:{_settingsManager.GetValue(PortSetting, 8080)}/";
            proxy.Timeout = Timeout;
            proxy.Proxy = new XmlRpcNullProxy();
            return proxy;
        }
    }
}
