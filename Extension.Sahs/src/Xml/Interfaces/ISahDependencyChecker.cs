/* The dependency checker of the switch actuators (SAH/S, SA/S). */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;

namespace Extension.Elvotix.Xml.Interfaces
{
    public interface ISahDependencyChecker : IDependencyChecker
    {
    }
}
