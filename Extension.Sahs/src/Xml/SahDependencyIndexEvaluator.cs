/*
 * Exposes the base dependency index evaluator under the Sah interface and passes a Sah parameter
 * resolver to the base constructor.
 */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;

namespace Extension.Elvotix.Xml
{
    public class SahDependencyIndexEvaluator : DependencyIndexEvaluator, Interfaces.ISahDependencyIndexEvaluator
    {
        public SahDependencyIndexEvaluator(Interfaces.ISahParameterResolver parameterResolver) : base(parameterResolver)
        {
        }
    }
}
