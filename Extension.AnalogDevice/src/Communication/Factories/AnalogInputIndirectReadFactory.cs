/*
 * Selects and builds an AnalogInputIndirectReadOperation for read requests that use
 * IndirectReadAnalogInputAccessMode. The class implements IOperationFactory directly and repeats
 * the FactoryBase selection test by hand, so that test lives in two places and a change to one
 * does not reach the other.
 */
using lanleLor.AnalogDevice.Communication.AccessModes;
using lanleLor.AnalogDevice.Communication.Operations;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;

namespace lanleLor.AnalogDevice.Communication.Factories
{
    public class AnalogInputIndirectReadFactory : IOperationFactory
    {
        private readonly ITimeDrivenCommandQueue<ICommunicationCommand> _timeDrivenCommandQueue;

        public AnalogInputIndirectReadFactory(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue)
        {
            _timeDrivenCommandQueue = timeDrivenCommandQueue;
        }


        /// <summary>
        /// Always returns false, so this factory never claims a strict match.
        /// </summary>
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            // All four conditions must hold. A write request, programming mode or simulation mode
            // excludes this factory.
            var operationConditions = conditions.PropertiesAccessMode is IndirectReadAnalogInputAccessMode &&
                                      conditions.IsReadOperation &&
                                      !conditions.ProgrammingMode &&
                                      !conditions.SimulationMode;


            return operationConditions;
        }

        /// <summary>
        /// Each call creates a new operation, and every operation shares the one injected queue.
        /// </summary>
        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new AnalogInputIndirectReadOperation(_timeDrivenCommandQueue, operationRequest, deviceInfo);
        }
    }
}
