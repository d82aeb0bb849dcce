/*
 * Stand-in for XML-RPC.NET's XmlRpcProxyGen (CookComputing.XmlRpc): creates a client for an
 * interface deriving from IXmlRpcProxy. Each call of an interface method is sent as an XML-RPC
 * methodCall (named after the method) by HTTP POST to Url, and the methodResponse is read back
 * into the method's return type; a fault response throws XmlRpcFaultException. Values: int,
 * bool, double, string, byte[] (base64), DateTime and arrays of these.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml.Linq;

namespace CookComputing.XmlRpc
{
	public static class XmlRpcProxyGen
	{
		public static T Create<T>() where T : IXmlRpcProxy
		{
			return (T)new XmlRpcClientProxy(typeof(T)).GetTransparentProxy();
		}

		private sealed class XmlRpcClientProxy : RealProxy
		{
			private string _url;
			private int _timeout = 100000;
			private IWebProxy _proxy;

			public XmlRpcClientProxy(Type interfaceType) : base(interfaceType)
			{
			}

			public override IMessage Invoke(IMessage message)
			{
				var call = (IMethodCallMessage)message;
				var method = (MethodInfo)call.MethodBase;
				try
				{
					return new ReturnMessage(Dispatch(method, call.Args), null, 0, call.LogicalCallContext, call);
				}
				catch (Exception e)
				{
					return new ReturnMessage(e, call);
				}
			}

			private object Dispatch(MethodInfo method, object[] args)
			{
				switch (method.Name)
				{
					case "get_Url": return _url;
					case "set_Url": _url = (string)args[0]; return null;
					case "get_Timeout": return _timeout;
					case "set_Timeout": _timeout = (int)args[0]; return null;
					case "get_Proxy": return _proxy;
					case "set_Proxy": _proxy = (IWebProxy)args[0]; return null;
				}
				if (method.IsSpecialName)
				{
					throw new NotSupportedException(method.Name);
				}
				// In this stub the XML-RPC method name sent is always the .NET method name, unlike
				// XML-RPC.NET, which uses the name given in the method's XmlRpcMethod attribute.
				var response = Post(XmlRpcSerializer.SerializeCall(method.Name, args));
				return XmlRpcSerializer.DeserializeResponse(response, method.ReturnType);
			}

			private string Post(string body)
			{
				var request = (HttpWebRequest)WebRequest.Create(_url);
				request.Method = "POST";
				request.ContentType = "text/xml";
				request.Timeout = _timeout;
				if (_proxy != null)
				{
					request.Proxy = _proxy;
				}
				var bytes = Encoding.UTF8.GetBytes(body);
				request.ContentLength = bytes.Length;
				using (var stream = request.GetRequestStream())
				{
					stream.Write(bytes, 0, bytes.Length);
				}
				using (var response = request.GetResponse())
				using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				{
					return reader.ReadToEnd();
				}
			}
		}
	}

	internal static class XmlRpcSerializer
	{
		public static string SerializeCall(string methodName, object[] args)
		{
			var call = new XElement("methodCall",
				new XElement("methodName", methodName),
				new XElement("params", (args ?? new object[0]).Select(a => new XElement("param", SerializeValue(a)))));
			return new XDeclaration("1.0", "utf-8", null) + call.ToString(SaveOptions.DisableFormatting);
		}

		public static XElement SerializeValue(object value)
		{
			XElement content;
			switch (value)
			{
				case int i: content = new XElement("i4", i.ToString(CultureInfo.InvariantCulture)); break;
				case bool b: content = new XElement("boolean", b ? "1" : "0"); break;
				case double d: content = new XElement("double", d.ToString("R", CultureInfo.InvariantCulture)); break;
				case byte[] bytes: content = new XElement("base64", Convert.ToBase64String(bytes)); break;
				case DateTime t: content = new XElement("dateTime.iso8601", t.ToString("yyyyMMdd'T'HH':'mm':'ss", CultureInfo.InvariantCulture)); break;
				case string s: content = new XElement("string", s); break;
				case Array array: content = new XElement("array", new XElement("data", array.Cast<object>().Select(SerializeValue))); break;
				case null: content = new XElement("string", string.Empty); break;
				// In this stub a struct or any other unlisted type throws, unlike XML-RPC.NET,
				// which also writes structs and XmlRpcStruct as XML-RPC struct values.
				default: throw new NotSupportedException("XML-RPC cannot carry a " + value.GetType());
			}
			return new XElement("value", content);
		}

		public static object DeserializeResponse(string xml, Type returnType)
		{
			var root = XDocument.Parse(xml).Root;
			var fault = root.Element("fault");
			if (fault != null)
			{
				var members = fault.Element("value").Element("struct").Elements("member")
					.ToDictionary(m => (string)m.Element("name"), m => DeserializeValue(m.Element("value"), typeof(object)));
				throw new XmlRpcFaultException(System.Convert.ToInt32(members["faultCode"], CultureInfo.InvariantCulture), (string)members["faultString"]);
			}
			if (returnType == typeof(void))
			{
				return null;
			}
			var value = root.Element("params").Element("param").Element("value");
			return DeserializeValue(value, returnType);
		}

		public static object DeserializeValue(XElement value, Type type)
		{
			var content = value.Elements().FirstOrDefault();
			if (content == null)
			{
				return ConvertTo(value.Value, type);
			}
			switch (content.Name.LocalName)
			{
				case "i4":
				case "int": return ConvertTo(int.Parse(content.Value.Trim(), CultureInfo.InvariantCulture), type);
				case "boolean": return ConvertTo(content.Value.Trim() == "1", type);
				case "double": return ConvertTo(double.Parse(content.Value.Trim(), CultureInfo.InvariantCulture), type);
				case "string": return ConvertTo(content.Value, type);
				case "base64": return ConvertTo(System.Convert.FromBase64String(content.Value.Trim()), type);
				case "dateTime.iso8601": return ConvertTo(DateTime.ParseExact(content.Value.Trim(), "yyyyMMdd'T'HH':'mm':'ss", CultureInfo.InvariantCulture), type);
				case "array":
					var elementType = type.IsArray ? type.GetElementType() : typeof(object);
					var items = content.Element("data").Elements("value").Select(v => DeserializeValue(v, elementType)).ToArray();
					var result = Array.CreateInstance(elementType, items.Length);
					Array.Copy(items, result, items.Length);
					return result;
				// In this stub a struct in a result throws, unlike XML-RPC.NET, which reads it
				// into a struct or an XmlRpcStruct; the only structs read here are fault structs,
				// and DeserializeResponse reads those itself.
				default: throw new NotSupportedException("Unsupported XML-RPC value " + content.Name.LocalName);
			}
		}

		private static object ConvertTo(object value, Type type)
		{
			if (type == typeof(object) || type.IsInstanceOfType(value))
			{
				return value;
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
