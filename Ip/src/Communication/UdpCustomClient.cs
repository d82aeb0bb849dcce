/*
 * A UDP socket bound to one local address (port chosen by the system), with broadcast allowed:
 * sends a datagram and collects what arrives until the given time has passed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using lanleLor.Ip.Interfaces;

namespace lanleLor.Ip.Communication
{
    public class UdpCustomClient : IUdpCustomClient
    {
        private readonly UdpClient _udpClient;

        public UdpCustomClient(IPEndPoint localEndPoint)
        {
            // Binds the socket at construction, so a local address that is in use or invalid fails
            // here. EnableBroadcast lets Send target a broadcast address.
            _udpClient = new UdpClient(localEndPoint) { EnableBroadcast = true };
        }

        /// <summary>
        /// Reads the bound end point back from the socket, so the port the system assigned is
        /// visible here.
        /// </summary>
        public IPEndPoint LocalEndPoint => (IPEndPoint)_udpClient.Client.LocalEndPoint;

        public void Send(byte[] data, IPEndPoint destination)
        {
            _udpClient.Send(data, data.Length, destination);
        }

        /// <summary>
        /// Blocks the caller for up to the given time. Each pass sets ReceiveTimeout to the time
        /// left. Example: with 300 ms and 120 ms already spent, the next Receive waits at most 180
        /// ms.
        /// </summary>
        public IEnumerable<UdpResponse> ReceiveFor(int milliseconds)
        {
            var responses = new List<UdpResponse>();
            var stopwatch = Stopwatch.StartNew();
            while (stopwatch.ElapsedMilliseconds < milliseconds)
            {
                // Math.Max keeps the timeout at 1 or more, because a socket receive timeout of 0
                // means waiting without limit.
                _udpClient.Client.ReceiveTimeout = (int)Math.Max(1, milliseconds - stopwatch.ElapsedMilliseconds);
                try
                {
                    var sender = new IPEndPoint(IPAddress.Any, 0);
                    var data = _udpClient.Receive(ref sender);
                    responses.Add(new UdpResponse(sender, data));
                }
                catch (SocketException e) when (e.SocketErrorCode == SocketError.TimedOut || e.SocketErrorCode == SocketError.WouldBlock)
                {
                    // A timeout means nothing more arrived in the window, so the responses
                    // gathered so far are returned. Other socket errors leave the method.
                    break;
                }
            }
            return responses;
        }

        public void Dispose()
        {
            _udpClient.Close();
        }
    }
}
