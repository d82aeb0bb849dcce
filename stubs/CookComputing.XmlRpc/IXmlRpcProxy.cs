/*
 * Stand-in for XML-RPC.NET's IXmlRpcProxy (CookComputing.XmlRpc): the settings of a generated
 * XML-RPC client proxy that the callers set.
 */
using System.Net;

namespace CookComputing.XmlRpc
{
	public interface IXmlRpcProxy
	{
		string Url { get; set; }

		int Timeout { get; set; }

		IWebProxy Proxy { get; set; }
	}
}
