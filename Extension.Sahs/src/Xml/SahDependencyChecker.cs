/*
 * Ties the base dependency checker to the Sah interfaces without adding behavior. The constructor
 * only forwards the description provider and the Sah index evaluator to the base class.
 */
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;

namespace Extension.Elvotix.Xml
{
    public class SahDependencyChecker : DependencyChecker, Interfaces.ISahDependencyChecker
    {
        public SahDependencyChecker(IDeviceDescriptionProvider deviceDescriptionProvider, Interfaces.ISahDependencyIndexEvaluator dependencyIndexEvaluator) : base(deviceDescriptionProvider, dependencyIndexEvaluator)
        {
        }
    }
}
