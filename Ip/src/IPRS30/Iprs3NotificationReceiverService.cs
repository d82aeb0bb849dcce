/*
 * The XML-RPC service the notification end point offers to a device: SetUpdateProcess, read from
 * the request's methodCall and handed to the updater, whose result is sent back as the response.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace lanleLor.Ip.IPRS30
{
    /// <summary>
    /// Turns an XML-RPC methodCall into a SetUpdateProcess call on the handler and wraps the
    /// returned int as an i4 methodResponse. A method other than SetUpdateProcess gives fault code
    /// 1. Any other failure, such as malformed XML, a missing parameter or a non-integer value, is
    /// caught and returned as fault code 2 with the exception message. No exception reaches the
    /// HTTP host.
    /// </summary>
    public class Iprs3NotificationReceiverService
    {
        private readonly IUpdateNotificationHandler _handler;

        public Iprs3NotificationReceiverService(IUpdateNotificationHandler handler)
        {
            _handler = handler;
        }

        public string HandleRequest(string requestXml)
        {
            try
            {
                var call = XDocument.Parse(requestXml).Root;
                // A missing methodName element is read as an empty name, which gives the
                // unknown-method fault.
                var methodName = ((string)call.Element("methodName") ?? string.Empty).Trim();
                if (methodName != "SetUpdateProcess")
                {
                    return Fault(1, "Unknown method " + methodName);
                }
                // For each param, the text of the value's first typed child is taken (for example
                // the 5 in <i4>5</i4>). A value with no child element is taken as its own text.
                var values = call.Element("params").Elements("param")
                    .Select(p => p.Element("value"))
                    .Select(v => v.Elements().FirstOrDefault()?.Value ?? v.Value)
                    .ToArray();
                // Reading past the end of the values array throws, and that exception becomes
                // fault 2.
                int Int(int index) => int.Parse(values[index].Trim(), CultureInfo.InvariantCulture);
                // The first six parameters must be integers. The description is the only optional
                // one and is empty when absent.
                var result = _handler.SetUpdateProcess(Int(0), Int(1), Int(2), Int(3), Int(4), Int(5), values.Length > 6 ? values[6] : string.Empty);
                return new XElement("methodResponse",
                    new XElement("params", new XElement("param", new XElement("value", new XElement("i4", result))))).ToString();
            }
            catch (Exception e)
            {
                return Fault(2, e.Message);
            }
        }

        private static string Fault(int code, string message)
        {
            return new XElement("methodResponse",
                new XElement("fault", new XElement("value", new XElement("struct",
                    new XElement("member", new XElement("name", "faultCode"), new XElement("value", new XElement("i4", code))),
                    new XElement("member", new XElement("name", "faultString"), new XElement("value", new XElement("string", message))))))).ToString();
        }
    }
}
