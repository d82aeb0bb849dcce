/*
 * Searches the network for IP devices: each device found is announced as it comes, and the search
 * ends with the list of all devices found.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace lanleLor.Ip.Interfaces
{
    public interface IDiscoveryService
    {
        event EventHandler<IIPDevice> OnDeviceDiscovered;

        bool DiscoveryIsRunning { get; }

        Task<IEnumerable<IIPDevice>> Search();
    }
}
