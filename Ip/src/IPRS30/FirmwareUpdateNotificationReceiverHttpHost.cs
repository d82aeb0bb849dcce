/*
 * The HTTP end point (http://<local address>:<port>/) a device posts its update notifications to:
 * each request body goes to the notification service, whose answer is sent back. Stopped while it
 * answers (the updater stops it from the notification that ends the update), it stops once the
 * answer is written.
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
    /// <summary>
    /// Serves update notifications one request at a time on a single thread-pool loop. Each request
    /// body is read as UTF-8, answered through the notification service, and sent back as text/xml.
    /// The two volatile flags are the only state shared between that loop and Stop/Dispose. They
    /// let a stop requested while a reply is being written wait until the reply has been written.
    /// </summary>
    public class FirmwareUpdateNotificationReceiverHttpHost : IFirmwareUpdateNotificationReceiverHttpHost
    {
        private readonly Iprs3NotificationReceiverService _service;
        private HttpListener _listener;
        /// <summary>
        /// True while the loop is reading a request or writing its reply.
        /// </summary>
        private volatile bool _answering;
        /// <summary>
        /// Set by Stop when it is called during a reply. The loop then closes the listener itself
        /// once the reply is out.
        /// </summary>
        private volatile bool _stopWhenAnswered;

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
                // The loop gets this listener instance as an argument, so it keeps serving that
                // instance even if _listener is later replaced.
                Task.Run(() => Serve(_listener));
            }
            catch (Exception e)
            {
                actionOnFailureStart(e);
                return;
            }
            // The success callback sits outside the try, so an exception it throws is not reported
            // as a failure to start.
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
                    // GetContext throws once the listener is stopped or closed, and that exception
                    // is how the loop ends.
                    return;
                }
                try
                {
                    _answering = true;
                    string request;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        request = reader.ReadToEnd();
                    }
                    var response = Encoding.UTF8.GetBytes(_service.HandleRequest(request));
                    context.Response.ContentType = "text/xml";
                    // Writes the body and closes the response, blocking until it is sent, so the
                    // stop check below runs only after the device has its answer.
                    context.Response.Close(response, true);
                }
                catch (Exception e)
                {
                    // Handler and I/O errors are only logged, and the loop goes on to the next
                    // request.
                    Logger.GetLogger().LogError(e, "Failed to answer an update notification");
                }
                finally
                {
                    _answering = false;
                }
                if (_stopWhenAnswered)
                {
                    listener.Close();
                }
            }
        }

        public void Stop()
        {
            // When Stop is called during a reply, the stop is deferred rather than cutting the
            // reply off.
            if (_answering)
            {
                _stopWhenAnswered = true;
            }
            else if (_listener != null && _listener.IsListening)
            {
                _listener.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
            // After a deferred stop, the loop closes the listener once it has answered, so closing
            // it here would end the reply early.
            if (!_stopWhenAnswered)
            {
                _listener?.Close();
            }
        }
    }
}
