/*
 * Chooses a plain direct read, and never claims a strict match. In simulation mode it leaves
 * all-channels and grid-mode requests to SimulationReadFromAllChannelsOperationFactory, and
 * otherwise accepts either kind of write-then-read mode, or any read whose access mode is not
 * write-only. Outside simulation it accepts every ReadOnlyAccess request. Otherwise it takes
 * direct-access reads that target one channel with grid mode off, or no channels, and excludes the
 * programming-mode property.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

namespace lanleLor.Communication.OperationFactories
{
    public class DirectReadOperationFactory : IOperationFactory
    {
        public PropertiesAccessModeBase StrictMatch => null;

        public bool CheckIfThereIsStrictMatch(IOperationConditions conditions)
        {
            return false;
        }

        public bool SatisfiesCondition(IOperationConditions conditions)
        {
            if (conditions.SimulationMode)
            {
                if (conditions.IsAllChannelsOperation || conditions.IsGridModeEnabled)
                    return false;
                // The grouping is A || B || (not write-only && read), because is and == bind
                // tighter than &&, and && binds tighter than ||.
                return conditions.PropertiesAccessMode is WriteAndThenReadAccess
                    || conditions.PropertiesAccessMode is WriteThenReadMultiplePropertiesAccess
                    || conditions.PropertiesAccessMode is WriteOnlyAccess == false
                    && conditions.IsReadOperation;
            }

            if (conditions.PropertiesAccessMode is ReadOnlyAccess)
            {
                return true;
            }
            return conditions.PropertiesAccessMode is PropertiesAccessModeDirect
                    && conditions.IsReadOperation
                    && ((conditions.IsSingleChannelOperation && !conditions.IsGridModeEnabled)
                        || conditions.IsNoChannelsOperation)
                    && !conditions.ProgrammingMode;
        }

        public IOperation GetOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
        {
            return new DirectReadOperation(operationRequest, deviceInfo, null);
        }
    }
}
