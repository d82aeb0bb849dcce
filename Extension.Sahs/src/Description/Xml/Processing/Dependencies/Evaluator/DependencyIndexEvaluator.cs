/*
 * Fills the referenced operands of a dependency with current parameter values for one channel, so
 * the dependency can then be evaluated. Dependency objects are visited in list order. Non-operands
 * and unreferenced operands are skipped. Each remaining operand gets its value from the parameter
 * resolver.
 */
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands;
using System;
using System.Linq;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator
{
    public class DependencyIndexEvaluator : IDependencyIndexEvaluator
    {
        private readonly IParameterResolver _parameterResolver;

        public DependencyIndexEvaluator(IParameterResolver parameterResolver)
        {
            _parameterResolver = parameterResolver;
        }

        public void EvaluateParameter(DeviceDescription deviceDescription, Dependency dependency, ushort channelIndex)
        {
            foreach (var dependencyObject in dependency.DependencyInfo.DependencyObjects)
            {
                if (dependencyObject is IOperand operand)
                {
                    // Unreferenced operands keep whatever value they already hold.
                    if (!operand.IsReferenced)
                    {
                        continue;
                    }
                    // A referenced operand must name an index. A blank one aborts the pass with
                    // ArgumentNullException, and operands visited earlier stay updated.
                    if (string.IsNullOrWhiteSpace(operand.Index)) throw new ArgumentNullException($"Can't get value for operand with channel:{channelIndex}, Index:{operand.Index}.");
                    // The channel index is passed on, so the same dependency yields different
                    // values per channel.
                    object currentValue = _parameterResolver.Resolve(operand, channelIndex, deviceDescription);         
                    operand.SetValue(currentValue);
                }
            }
        }
    }
}
