/* The dependency index evaluator of the switch actuators. */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;

namespace Extension.Elvotix.Xml.Interfaces
{
    public interface ISahDependencyIndexEvaluator : IDependencyIndexEvaluator
    {
    }
}
