/*
 * Accepts any request whose access mode is ReadMultipleOffsetsAccess, never as a strict match,
 * whatever its read/write, channel or simulation flags. Creating the operation throws
 * NotSupportedException, which OperationFactoryManager catches and turns into a reported error and
 * a null operation.
 */
using System;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Communication.OperationFactories
{
    public class ReadMultipleOffsetsOperationFactory : IOperationFactory
    {
        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            if (conditions.PropertiesAccessMode is ReadMultipleOffsetsAccess)
            {
                return true;
            }
            return false;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            throw new NotSupportedException();
        }
    }
}
