/*
 * Contract for finding the bus interfaces this machine can reach (KNXnet/IP devices on the
 * network, USB interfaces) and the device addresses behind an interface.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using lanleLor.Base;
using lanleLor.Base.Interfaces;

namespace lanleLor.Communication.Interfaces
{
    public interface IConnectionsScanner
    {
        Task<List<ConnectionInterface>> GetAvailableIpDevicesAsync();

        Task<List<ConnectionInterface>> GetAvailableUsbDevicesAsync();

        IEnumerable<string> ScanAddresses(IConnectionInterface connectionInterface);
    }
}
