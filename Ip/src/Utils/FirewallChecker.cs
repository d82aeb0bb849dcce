/*
 * Tells whether devices can reach a local port: it tries to listen on the port.
 */
using System.Net;
using System.Net.Sockets;
using lanleLor.Utils.Firewall;

namespace lanleLor.Ip.Utils
{
    public class FirewallChecker : IFirewallChecker
    {
        public bool IsIncomingTrafficAllowed(int port)
        {
            var listener = new TcpListener(IPAddress.Any, port);
            try
            {
                listener.Start();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
