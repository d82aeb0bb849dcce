/*
 * The communication of a device that takes no commands beside discovery: every command is refused.
 */
using System.Net;

namespace lanleLor.Ip.Communication
{
    public class NullDeviceCommunication : IIPDeviceComunication
    {
        public bool IsConnected => false;

        public bool BlinkLed(IPAddress ipAddress)
        {
            return false;
        }

        public bool Reset(IPAddress ipAddress)
        {
            return false;
        }
    }
}
