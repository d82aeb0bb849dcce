/*
 * Matches read requests whose access mode is IndirectReadAnalogInputAccessMode, outside
 * programming and simulation mode, and builds an AnalogInputIndirectReadOperation for each one. It
 * passes on the shared command queue. It applies the same selection rule as FactoryBase but
 * implements IOperationFactory directly.
 */
using lanleLor.AnalogDevice.Communication.AccessModes;
using lanleLor.AnalogDevice.Communication.Operations;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.AnalogDevice.Communication.Factories
{
    public class AnalogInputIndirectReadFactory : IOperationFactory
    {
        private readonly ITimeDrivenCommandQueue<ICommunicationCommand> _timeDrivenCommandQueue;

        public AnalogInputIndirectReadFactory(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue)
        {
            _timeDrivenCommandQueue = timeDrivenCommandQueue;
        }

        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            // All four conditions must hold: a write request, programming mode or simulation mode
            // each rule the factory out.
            return conditions.PropertiesAccessMode is IndirectReadAnalogInputAccessMode && conditions.IsReadOperation && !conditions.ProgrammingMode && !conditions.SimulationMode;
        }

        /// <summary>
        /// Each call builds a new operation bound to the request's property and the given device
        /// info.
        /// </summary>
        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new AnalogInputIndirectReadOperation(_timeDrivenCommandQueue, operationRequest, deviceInfo);
        }
    }
}
