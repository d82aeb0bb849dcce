/*
 * A UDP socket bound to one local address: sends a datagram and collects the datagrams that arrive
 * within a given time.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace lanleLor.Ip.Interfaces
{
    public interface IUdpCustomClient : IDisposable
    {
        IPEndPoint LocalEndPoint { get; }

        void Send(byte[] data, IPEndPoint destination);

        IEnumerable<UdpResponse> ReceiveFor(int milliseconds);
    }
}
