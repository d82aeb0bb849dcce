/*
 * Stand-in for XML-RPC.NET's small types (CookComputing.XmlRpc): the non-standard options enum, the
 * request/response event handlers, the "no web proxy" proxy and the fault exception.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;

namespace CookComputing.XmlRpc
{
	[Flags]
	public enum XmlRpcNonStandard
	{
		None = 0
	}

	public class XmlRpcRequestEventArgs : EventArgs
	{
		public XmlRpcRequestEventArgs(Stream requestStream)
		{
			RequestStream = requestStream;
		}

		public Stream RequestStream { get; }
	}

	public class XmlRpcResponseEventArgs : EventArgs
	{
		public XmlRpcResponseEventArgs(Stream responseStream)
		{
			ResponseStream = responseStream;
		}

		public Stream ResponseStream { get; }
	}

	public delegate void XmlRpcRequestEventHandler(object sender, XmlRpcRequestEventArgs args);

	public delegate void XmlRpcResponseEventHandler(object sender, XmlRpcResponseEventArgs args);

	/// <summary>
	/// A web proxy that sends every request directly to its destination.
	/// </summary>
	public class XmlRpcNullProxy : IWebProxy
	{
		public ICredentials Credentials { get; set; }

		public Uri GetProxy(Uri destination)
		{
			return destination;
		}

		public bool IsBypassed(Uri host)
		{
			return true;
		}
	}

	/// <summary>
	/// Serializable, so that the proxy can hand it back to the caller.
	/// </summary>
	[Serializable]
	public class XmlRpcFaultException : Exception
	{
		public XmlRpcFaultException(int faultCode, string faultString) : base(faultString)
		{
			FaultCode = faultCode;
			FaultString = faultString;
		}

		protected XmlRpcFaultException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			FaultCode = info.GetInt32(nameof(FaultCode));
			FaultString = info.GetString(nameof(FaultString));
		}

		public int FaultCode { get; }

		public string FaultString { get; }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(nameof(FaultCode), FaultCode);
			info.AddValue(nameof(FaultString), FaultString);
		}
	}
}
