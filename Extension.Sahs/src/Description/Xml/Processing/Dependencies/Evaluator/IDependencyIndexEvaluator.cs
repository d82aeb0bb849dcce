/*
 * Evaluates one dependency for a channel against a device description; it returns nothing, so any
 * outcome is a side effect.
 */
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator
{
    public interface IDependencyIndexEvaluator
    {
        void EvaluateParameter(DeviceDescription deviceDescription, Dependency dependency, ushort channelIndex);
    }
}
