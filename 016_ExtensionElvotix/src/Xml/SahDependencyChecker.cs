using Epos.Interfaces;
using Epos.Xml.Processing.Dependencies.Evaluator;

namespace Extension.Elvotix.Xml
{
    public class SahDependencyChecker : DependencyChecker, Interfaces.ISahDependencyChecker
    {
        public SahDependencyChecker(IDeviceDescriptionProvider deviceDescriptionProvider, Interfaces.ISahDependencyIndexEvaluator dependencyIndexEvaluator) : base(deviceDescriptionProvider, dependencyIndexEvaluator)
        {
        }
    }
}
