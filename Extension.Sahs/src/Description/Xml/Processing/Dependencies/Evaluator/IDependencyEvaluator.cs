/*
 * A resolver finds an operand's value for a channel index within a device description; an
 * evaluator reduces a DependencyInfo to true or false.
 */
using System;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator
{
    public interface IParameterResolver
    {
        object Resolve(IOperand operand, ushort channelIndex, DeviceDescription deviceDescription);
    }

    public interface IDependencyEvaluator
    {
        bool Evaluate(DependencyInfo dependencyInfo);
    }
}
