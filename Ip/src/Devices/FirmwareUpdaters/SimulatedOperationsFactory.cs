using System;
using System.Net;
using CookComputing.XmlRpc;
using lanleLor.Ip.Communication;
using lanleLor.Ip.IPRS30.Interfaces;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
	/// <summary>
	/// To enable easy offline simulation when firmware upgrade is requested, it is possible to pass this
	/// factory to the FirmwareUpgradeRequestProcessor instead of the real one.
	/// The XML-RPC slave must then be started manually.
	/// Created without an XML-RPC slave, it hands out the in-memory SimulatedFirmwareOperations.
	/// </summary>
	class SimulatedOperationsFactory : IIprs3xxOperationsFactory
	{
		readonly IPAddress _realIpAddressOfXmlRpc;
		int _port;

		public SimulatedOperationsFactory()
		{
		}

		public SimulatedOperationsFactory(IPAddress realIpAddressOfXmlRpc, int port)
		{
			_realIpAddressOfXmlRpc = realIpAddressOfXmlRpc;
			_port = port;
		}

		public IFirmwareOperations CreateFirmwareOperationsXmlRpcProxy(IPAddress ipAddress)
		{
			if (_realIpAddressOfXmlRpc == null)
			{
				return new SimulatedFirmwareOperations();
			}
			return CreateOperationsXmlRpcProxy<IFirmwareOperations>(_realIpAddressOfXmlRpc, _port);
		}

		public IUnicastOperations CreateUnicastOperationsXmlRpcProxy(IPAddress ipAddress)
		{
			if (_realIpAddressOfXmlRpc == null)
			{
				throw new NotSupportedException("The simulated devices keep their unicast table in memory.");
			}
			return CreateOperationsXmlRpcProxy<IUnicastOperations>(_realIpAddressOfXmlRpc, _port);
		}

		T CreateOperationsXmlRpcProxy<T>(IPAddress ipAddress, int portNumber) where T : IXmlRpcProxy
		{
			Console.WriteLine($"Creating XML RPC Proxy to {ipAddress}:{portNumber}");
			var url = $"http://{ipAddress}:{portNumber}/";
			try
			{
				var xmlRpcOperations = XmlRpcProxyGen.Create<T>();
				xmlRpcOperations.Url = url;
				xmlRpcOperations.Timeout = 100000;
				xmlRpcOperations.Proxy = new XmlRpcNullProxy();
				return xmlRpcOperations;
			}
			catch (Exception e)
			{
				Console.WriteLine($"Error when creating {typeof(T)} for {url}. Message: {e.Message}");
				throw;
			}
		}
	}
}
