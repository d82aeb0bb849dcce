/*
 * Common base for the fan and output operation factories. SatisfiesCondition claims a request only
 * when its access mode is an instance of T and it is a read outside programming and simulation
 * mode. GetOperation then builds the matching operation with the shared command queue, and
 * CheckIfThereIsStrictMatch defaults to false.
 */
namespace lanleLor.Fca.Communication.Factories
{
    using lanleLor.Base;
    using lanleLor.Base.Interfaces;
    using lanleLor.Base.Interfaces.Communication;
    using lanleLor.Communication;

    /// <summary>
    /// Base for operation factory.
    /// </summary>
    /// <typeparam name="T"> Generic parameter to identify for which operation the factory to create.</typeparam>
    public abstract class FactoryBase<T> : IOperationFactory
        where T : PropertiesAccessModeBase
    {
        /// <summary>
        /// Passed unchanged to every operation a subclass creates.
        /// </summary>
        protected readonly ITimeDrivenCommandQueue<ICommunicationCommand> TimeDrivenCommandQueue;

        /// <summary>
        /// Initializes a new instance of the <see cref="FactoryBase{T}"/> class.
        /// </summary>
        /// <param name="timeDrivenCommandQueue">The time driven command queue.</param>
        protected FactoryBase(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue)
        {
            this.TimeDrivenCommandQueue = timeDrivenCommandQueue;
        }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        /// <param name="operationRequest">The operation request.</param>
        /// <param name="deviceInfo">The device information.</param>
        /// <returns>The operation.</returns>
        public abstract IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo);

        /// <summary>
        /// Checks if there is a special operation for the access mode.
        /// </summary>
        /// <param name="conditions">The conditions.</param>
        /// <returns>True if there is strict operation match, otherwise false.</returns>
        public virtual bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            // No strict match unless a subclass overrides this.
            return false;
        }

        /// <summary>
        /// Checks if operation factory can satisfy certain condition.
        /// </summary>
        /// <param name="conditions">The conditions.</param>
        /// <returns>True if satisfies the condition, otherwise false.</returns>
        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            // All four checks must hold. A read of a FanAccessMode property in normal mode matches
            // FanAccessOperationsFactory, while the same read in simulation mode, or any write,
            // matches neither factory.
            return conditions.PropertiesAccessMode is T && conditions.IsReadOperation && !conditions.ProgrammingMode && !conditions.SimulationMode;
        }
    }
}
