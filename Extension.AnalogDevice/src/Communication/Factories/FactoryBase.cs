/*
 * Gives operation factories a shared command queue and a selection test keyed on the access-mode
 * type T. A factory is a candidate only for read requests whose access mode is a T, made outside
 * programming and simulation modes. Subclasses provide only GetOperation, which builds the
 * operation with the stored queue.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;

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
        /// Always returns false here; a subclass may override it.
        /// </summary>
        public virtual bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            // All four conditions must hold, so a write request is rejected even when its access
            // mode is a T.
            var operationConditions = conditions.PropertiesAccessMode is T &&
                                      conditions.IsReadOperation &&
                                      !conditions.ProgrammingMode &&
                                      !conditions.SimulationMode;


            return operationConditions;
        }
    }
}
