/*
 * The commands a device takes over the network beside discovery: blink its LED and restart.
 */
using System.Net;

namespace lanleLor.Ip.Communication
{
    public interface IIPDeviceComunication
    {
        bool IsConnected { get; }

        bool BlinkLed(IPAddress ipAddress);

        bool Reset(IPAddress ipAddress);
    }
}
