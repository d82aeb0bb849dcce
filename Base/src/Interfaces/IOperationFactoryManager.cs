/*
 * Declares a registry that takes a set of operation factories and returns an operation for a
 * request, given an access mode, device info and grid and simulation flags.
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.Interfaces
{
    public interface IOperationFactoryManager
    {
        IOperation GetOperation(IOperationRequest request, PropertiesAccessModeBase propertiesAccessMode,
            DeviceInfo deviceInfo, bool gridMode, bool simulationMode);

        void AddOperationFactories(IEnumerable<IOperationFactory> operationFactories);
    }
}
