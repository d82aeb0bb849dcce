/*
 * The HTTP end point (http://<local address>:<port>/) a device posts its update notifications to:
 * each request body goes to the notification service, whose answer is sent back.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using lanleLor.Base.Logger;
using lanleLor.Ip.IPRS30.Interfaces;

namespace lanleLor.Ip.IPRS30
{
    public class FirmwareUpdateNotificationReceiverHttpHost : IFirmwareUpdateNotificationReceiverHttpHost
    {
        private readonly Iprs3NotificationReceiverService _service;
        private HttpListener _listener;

        public FirmwareUpdateNotificationReceiverHttpHost(Iprs3NotificationReceiverService service, IPEndPoint endPoint)
        {
            _service = service;
            IPEndPoint = endPoint;
        }

        public IPEndPoint IPEndPoint { get; }

        public void Start(Action actionOnSuccessfulStart, Action<Exception> actionOnFailureStart)
        {
            try
            {
                _listener = new HttpListener();
                _listener.Prefixes.Add($"http://{IPEndPoint.Address}:{IPEndPoint.Port}/");
                _listener.Start();
                Task.Run(() => Serve(_listener));
            }
            catch (Exception e)
            {
                actionOnFailureStart(e);
                return;
            }
            actionOnSuccessfulStart();
        }

        private void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    string request;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        request = reader.ReadToEnd();
                    }
                    var response = Encoding.UTF8.GetBytes(_service.HandleRequest(request));
                    context.Response.ContentType = "text/xml";
                    context.Response.OutputStream.Write(response, 0, response.Length);
                    context.Response.Close();
                }
                catch (Exception e)
                {
                    Logger.GetLogger().LogError(e, "Failed to answer an update notification");
                }
            }
        }

        public void Stop()
        {
            if (_listener != null && _listener.IsListening)
            {
                _listener.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
            _listener?.Close();
        }
    }
}
