/*
 * The communication medium: the device access to the bus, or to the simulated device while
 * simulation is enabled.
 */
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.Interfaces
{
	public interface ICommunication
	{
		bool SimulationEnabled { get; }

		IDeviceAccess DeviceAccess { get; }

		void EnableSimulation();

		void DisableSimulation();
	}
}
