/*
 * Picks the operation for a property request from the registered factories, and returns a
 * request's own operation unchanged if it has one. Otherwise it builds an initialized
 * OperationConditions from the request, access mode and grid and simulation flags. It asks the
 * factories for a strict match first and for a loose match only after that, and the chosen factory
 * builds the operation. Any failure is logged, reported, and turned into a null result.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Logger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Communication.OperationFactories
{
    internal class OperationFactoryManager : IOperationFactoryManager
    {
        private static readonly Logger Log = Logger.GetLogger();

        private readonly List<IOperationFactory> _operationFactories;
        private readonly IApplicationErrorManager _applicationErrorManager;

        public OperationFactoryManager(IEnumerable<IOperationFactory> operationFactories, IApplicationErrorManager applicationErrorManager)
        {
            // Copied into a private list so that later AddOperationFactories calls do not touch
            // the caller's sequence.
            _operationFactories = new List<IOperationFactory>(operationFactories);
            _applicationErrorManager = applicationErrorManager;
        }

        public IOperation GetOperation(IOperationRequest request, PropertiesAccessModeBase propertiesAccessMode, DeviceInfo deviceInfo,
            bool gridMode, bool simulationMode)
        {
            if (request.Operation != null)
            {
                return request.Operation;
            }

            try
            {
                OperationConditions conditions = new OperationConditions(request, propertiesAccessMode, gridMode, simulationMode);

                conditions.InitializeConditions();

                // SingleOrDefault throws when more than one factory matches in a pass, and the
                // catch handles that like no match. So strict tests across factories must not
                // overlap, and neither may the loose tests that the fallback pass reaches.
                var operationFactory = _operationFactories.SingleOrDefault(of => of.CheckIfThereIsStrictMatch(conditions))
                                    ?? _operationFactories.SingleOrDefault(of => of.SatisfiesCondition(conditions));

                    if (operationFactory != null)
                {
                    return operationFactory.GetOperation(request, deviceInfo);
                }
                Log.LogError(null, $"Failed to create operation for request related with {request.DeviceInfoProperty.Name} property");
                throw new InvalidOperationException($"Failed to create operation for request related with {request.DeviceInfoProperty.Name} property");
            }
            catch (Exception e)
            {
                // Reached for the no-match exception above as well as for factory or conditions
                // errors; callers get null and must handle it.
                Log.LogError(null, "Failed to create operation for request related with {0} property", request.DeviceInfoProperty.Name);
                _applicationErrorManager.ReportError(ApplicationErrorSource.PropertyHandling,
                    $"Failed to create operation for request related with {request.DeviceInfoProperty.Name} property", e);
                return null;
            }
        }

        public void AddOperationFactories(IEnumerable<IOperationFactory> operationFactories)
        {
            foreach (var operationFactory in operationFactories)
            {
                AddIfNew(operationFactory);
            }
        }

        private void AddIfNew(IOperationFactory operationFactory)
        {
            var type = operationFactory.GetType();

            // At most one factory per concrete type is kept; a second instance of a type already
            // listed is ignored.
            if (_operationFactories.All(t => t.GetType() != type))
            {
                _operationFactories.Add(operationFactory);
            }
        }
    }
}
