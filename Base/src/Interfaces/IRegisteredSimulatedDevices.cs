/*
 * The simulated devices the user can connect to in simulation mode, gathered from the loaded
 * extensions once they have set up their simulation, and grouped for the simulation list.
 */
using System.Collections.Generic;

namespace lanleLor.Base.Interfaces
{
    public interface IRegisteredSimulatedDevices
    {
        IEnumerable<SimulatedDevicesGroup> SimulatedDevicesGroups { get; }

        void RegisterSimulatedDevices(IEnumerable<IExtension> extensions);
    }
}
