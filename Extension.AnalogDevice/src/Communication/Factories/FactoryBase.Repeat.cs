/*
 * Base for operation factories keyed by the access-mode type T. A request matches only when its
 * access mode is a T and it is a read outside programming and simulation mode. Derived factories
 * only need to build the operation.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.AnalogDevice.Communication.Factories
{
    public abstract class FactoryBase<T> : IOperationFactory where T : PropertiesAccessModeBase
    {
        protected readonly ITimeDrivenCommandQueue<ICommunicationCommand> TimeDrivenCommandQueue;
        public abstract IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo);

        protected FactoryBase(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue)
        {
            TimeDrivenCommandQueue = timeDrivenCommandQueue;
        }

        /// <summary>
        /// Subclasses may override this to claim a strict match; by default no request is claimed.
        /// </summary>
        public virtual bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            return conditions.PropertiesAccessMode is T && conditions.IsReadOperation && !conditions.ProgrammingMode &&
                   !conditions.SimulationMode;
        }
    }
}
