/*
 * A datagram received in answer to a discovery request, with its sender.
 */
using System.Net;

namespace lanleLor.Ip.Interfaces
{
    public class UdpResponse
    {
        public UdpResponse(IPEndPoint sender, byte[] data)
        {
            Sender = sender;
            Data = data;
        }

        public IPEndPoint Sender { get; }

        public byte[] Data { get; }
    }
}
