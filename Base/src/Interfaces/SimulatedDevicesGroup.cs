/*
 * One group of the simulation list: the group's name (a product range) and the addresses of its
 * simulated devices (their product lines).
 */
using System.Collections.Generic;

namespace lanleLor.Base.Interfaces
{
    public class SimulatedDevicesGroup
    {
        public SimulatedDevicesGroup(string group, IEnumerable<string> devices)
        {
            Group = group;
            Devices = devices;
        }

        public string Group { get; }

        public IEnumerable<string> Devices { get; }
    }
}
