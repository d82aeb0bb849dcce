/*
 * Answers whether a parameter, input or output of a channel is currently enabled by its
 * dependency. Each query finds the dependency in the channel's function through
 * DeviceDescriptionUtil. It then has the index evaluator load current values into the dependency's
 * referenced operands and evaluates the dependency with a fresh DependencyEvaluator. When no
 * dependency is returned, the item counts as enabled. Each query uses whatever description the
 * provider holds at that moment.
 */
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator
{
    public class DependencyChecker : IDependencyChecker
    {
        private readonly IDeviceDescriptionProvider _deviceDescriptionProvider;
        private readonly IDependencyIndexEvaluator _dependencyIndexEvaluator;
      
        public DependencyChecker(IDeviceDescriptionProvider deviceDescriptionProvider, IDependencyIndexEvaluator dependencyIndexEvaluator)
        {
            _deviceDescriptionProvider = deviceDescriptionProvider;
            _dependencyIndexEvaluator = dependencyIndexEvaluator;
        }

      

        /// <summary>
        /// GetParameterDependency throws rather than returning null when the channel, handle or
        /// dependency index is not found.
        /// </summary>
        public bool IsParameterEnabled(ushort channelIndex, string parameterHandle)
        {
            var dependency = DeviceDescriptionUtil.GetParameterDependency(_deviceDescriptionProvider.DeviceDescription, channelIndex, parameterHandle);
            if (dependency == null) return true;
            // Operand values must be loaded before Evaluate. They are written into the operands of
            // the shared Dependency object, so they reflect this channel until the next
            // evaluation.
            _dependencyIndexEvaluator.EvaluateParameter(_deviceDescriptionProvider.DeviceDescription, dependency, channelIndex);
            // A new evaluator is built per call, so no evaluator state carries over between
            // queries.
            IDependencyEvaluator evaluator = new DependencyEvaluator();
            bool isEnabled = evaluator.Evaluate(dependency.DependencyInfo);
            return isEnabled;
        }

        public bool IsInputEnabled(ushort channelIndex, string inputHandle)
        {
            var dependency = DeviceDescriptionUtil.GetInputDependency(_deviceDescriptionProvider.DeviceDescription, channelIndex, inputHandle);
            // GetInputDependency returns null for an input whose dependency index is "0xFFFF", so
            // such inputs are reported as enabled.
            if (dependency == null) return true;
            _dependencyIndexEvaluator.EvaluateParameter(_deviceDescriptionProvider.DeviceDescription, dependency, channelIndex);
            IDependencyEvaluator evaluator = new DependencyEvaluator();
            bool isEnabled = evaluator.Evaluate(dependency.DependencyInfo);
            return isEnabled;
        }

        public bool IsOutputEnabled(ushort channelIndex, string outputHandle)
        {
            // Outputs get no "0xFFFF" shortcut: the lookup throws if no function dependency has
            // the output's index.
            var dependency = DeviceDescriptionUtil.GetOutputDependency(_deviceDescriptionProvider.DeviceDescription, channelIndex, outputHandle);
            if (dependency == null) return true;
            _dependencyIndexEvaluator.EvaluateParameter(_deviceDescriptionProvider.DeviceDescription, dependency, channelIndex);
            IDependencyEvaluator evaluator = new DependencyEvaluator();
            bool isEnabled = evaluator.Evaluate(dependency.DependencyInfo);
            return isEnabled;
        }
    }
}
