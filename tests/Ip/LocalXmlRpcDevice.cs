/*
 * An updateable IP device on this machine for the firmware update over XML-RPC: an HTTP listener on
 * 127.0.0.1 that answers the updater's calls with 0 (or, given a fault, every call with that
 * fault) and, after the last part of the firmware file, posts two update notifications (the last
 * step ends the update) to the end point StartUpdate named, keeping each answer. The device the
 * updater is handed stands in for a discovered one: no device class of the program for a
 * discovered device is updateable.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using lanleLor.Ip.Devices;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;

namespace Tests.Ip
{
    internal sealed class LocalXmlRpcDevice : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _fault;
        private string _notificationUrl;

        public LocalXmlRpcDevice(string fault = null)
        {
            _fault = fault;
            Port = FreePort();
            _listener.Prefixes.Add($"http://{IPAddress.Loopback}:{Port}/");
            _listener.Start();
            Task.Run(() => Serve());
        }

        public int Port { get; }

        public IUpdateableDevice Device { get; } = new UpdateableDevice { IPAddress = IPAddress.Loopback, IPAddressUsedToFindDevice = IPAddress.Loopback };

        /// <summary>
        /// The answers to the notifications, once sent.
        /// </summary>
        public Task<string[]> Notified { get; private set; }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var call = XDocument.Load(context.Request.InputStream).Root;
                var values = call.Descendants("value").Select(v => v.Value).ToArray();
                if ((string)call.Element("methodName") == "StartUpdate")
                    _notificationUrl = $"http://{values[1]}:{values[2]}/";
                if ((string)call.Element("methodName") == "TransferFile" && values[1] == "1")
                    Notified = Task.Run(() => new[] { Notify(values[0], FirmwareUpdateStep.WritingIpCpuUpdate, 5), Notify(values[0], FirmwareUpdateStep.RestartingIpCpu, 6) });
                var answer = _fault == null
                    ? new XElement("params", new XElement("param", new XElement("value", new XElement("i4", 0))))
                    : new XElement("fault", new XElement("value", new XElement("struct",
                        new XElement("member", new XElement("name", "faultCode"), new XElement("value", new XElement("i4", 7))),
                        new XElement("member", new XElement("name", "faultString"), new XElement("value", new XElement("string", _fault))))));
                var bytes = Encoding.UTF8.GetBytes(new XElement("methodResponse", answer).ToString());
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string Notify(string session, FirmwareUpdateStep action, int step)
        {
            var call = new XElement("methodCall", new XElement("methodName", "SetUpdateProcess"), new XElement("params",
                new object[] { session, (int)action, step, 6, 180, 0 }.Select(v => new XElement("param", new XElement("value", new XElement("i4", v))))
                    .Concat(new[] { new XElement("param", new XElement("value", new XElement("string", action.ToString()))) })));
            using (var client = new WebClient())
            {
                return client.UploadString(_notificationUrl, call.ToString());
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private sealed class UpdateableDevice : IpDevice, IUpdateableDevice
        {
            public UpdateableDevice() : base(null)
            {
            }

            public string EcuFwVersion => null;
            public string IpCpuFwVersion => null;
            public int EstimatedUpdateTime => 0;
            public UpdateLog LastUpdateLog => null;

            public void RefreshProperties()
            {
            }
        }
    }
}
