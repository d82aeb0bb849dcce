/*
 * Claims the reads and writes of the actuator's values on the bus (in simulation the device
 * answers them by name).
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Lanvaza.Communication
{
	public class LanvazaRequestOperationFactory : IOperationFactory
	{
		public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
		{
			return SatisfiesCondition(conditions);
		}

		public bool SatisfiesCondition(IOperationConditions conditions)
		{
			return conditions.PropertiesAccessMode is LanvazaRequestAccess
				&& !conditions.ProgrammingMode
				&& !conditions.SimulationMode;
		}

		public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
		{
			return new LanvazaRequestOperation(operationRequest, deviceInfo);
		}
	}
}
