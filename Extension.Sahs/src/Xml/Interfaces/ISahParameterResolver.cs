/* Resolves the current value of a parameter that a dependency refers to, for the switch actuators. */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;

namespace Extension.Elvotix.Xml.Interfaces
{
    public interface ISahParameterResolver : IParameterResolver
    {
    }
}
