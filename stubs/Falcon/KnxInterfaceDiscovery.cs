// Stand-in for the KNX Falcon SDK's search for KNX interfaces (the SDK is not served). It finds no
// interface: this machine has no KNX bus connection; the program's own simulation mode is the
// device here.
using System.Collections.Generic;
using System.Linq;

namespace Knx.Falcon
{
    public static class KnxInterfaceDiscovery
    {
        public static IEnumerable<IpTunnelingConnectorParameters> FindIpInterfaces()
        {
            return Enumerable.Empty<IpTunnelingConnectorParameters>();
        }

        public static IEnumerable<UsbConnectorParameters> FindUsbInterfaces()
        {
            return Enumerable.Empty<UsbConnectorParameters>();
        }
    }
}
