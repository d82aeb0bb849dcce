/*
 * Lists the diagnostic-mode factories, enter first and then leave, creating new instances on every
 * enumeration because the method is an iterator.
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.EnOcean.OperationsFactories
{
    public static class OperationFactories
    {
        public static IEnumerable<IOperationFactory> GetOperationFactories()
        {
            yield return new EnterDiagnosticModeOperationFactory();
            yield return new LeaveDiagnosticModeOperationFactory();
        }
    }
}
