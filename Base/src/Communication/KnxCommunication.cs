/*
 * The communication medium: the bus device access, or the simulated one while simulation is
 * enabled.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Communication
{
    public class KnxCommunication : ICommunication
    {
        /// <summary>
        /// Both accesses live as long as this object. Switching simulation only changes which one
        /// DeviceAccess hands out; it neither creates nor resets either of them.
        /// </summary>
        private readonly Falcon5DeviceAccess _busDeviceAccess;
        private readonly SimulatedDeviceAccess _simulatedDeviceAccess;

        public KnxCommunication(Falcon5DeviceAccess busDeviceAccess, SimulatedDeviceAccess simulatedDeviceAccess)
        {
            _busDeviceAccess = busDeviceAccess;
            _simulatedDeviceAccess = simulatedDeviceAccess;
        }

        public bool SimulationEnabled { get; private set; }

        /// <summary>
        /// This is worked out on each get, so a caller that keeps the returned access goes on using
        /// it after EnableSimulation or DisableSimulation. The cast gives the conditional one
        /// common type.
        /// </summary>
        public IDeviceAccess DeviceAccess => SimulationEnabled ? (IDeviceAccess)_simulatedDeviceAccess : _busDeviceAccess;

        public void EnableSimulation()
        {
            SimulationEnabled = true;
        }

        public void DisableSimulation()
        {
            SimulationEnabled = false;
        }
    }
}
