/*
 * Static lookups that go from a channel index and a handle to the Dependency governing a
 * parameter, input or output of that channel's function. Every lookup uses First, so a missing
 * channel, item or dependency throws InvalidOperationException. Apart from the "0xFFFF" input
 * case, nothing returns null.
 */
using System;
using System.Linq;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils
{
    public static class DeviceDescriptionUtil
    {
        public static Function GetFunction(DeviceDescription deviceDescription, ushort channelIndex)
        {
            // Channel indexes are parsed as base-16 text, so "0x0A" or "A" matches channelIndex
            // 10. A malformed index on any channel checked before the match throws
            // FormatException.
            Function function = deviceDescription.Channels.First(x => Convert.ToUInt16(x.Index, 16) == channelIndex).Function;
            return function;
        }

        public static Dependency GetParameterDependency(DeviceDescription deviceDescription, ushort channelIndex,
            string parameterHandle)
        {
            Function function = GetFunction(deviceDescription, channelIndex);
            // Parameters are matched by ParameterInfo.Handle, so ParameterInfo must already be
            // attached, or a null entry throws. A parameter not implementing IDependencyIndex
            // would make the as-cast yield null and the next access throw.
            IParameter parameter = function.Parameters.All().First(x => x.ParameterInfo.Handle == parameterHandle);
            string dependencyIndex = (parameter as IDependencyIndex).DependencyIndex;

            // Only the function's own dependencies are searched here, not the description-wide
            // "0x80" ones that DependencyResolver uses.
            Dependency dependency = function.Dependencies.First(x => x.Index == dependencyIndex);

            return dependency;
        }

        public static Dependency GetInputDependency(DeviceDescription deviceDescription, ushort channelIndex,
            string inputHandle)
        {
            Function function = GetFunction(deviceDescription, channelIndex);
            Input input = function.Inputs.First(x => x.PairingInfo.Handle == inputHandle);
            // "0xFFFF" marks an input with no dependency. Returning null lets DependencyChecker
            // treat the input as enabled.
            if (input.DependencyIndex == "0xFFFF") return null;
            Dependency dependency = function.Dependencies.First(x => x.Index == input.DependencyIndex);

            return dependency;
        }

        public static Dependency GetOutputDependency(DeviceDescription deviceDescription, ushort channelIndex,
            string outputHandle)
        {
            Function function = GetFunction(deviceDescription, channelIndex);
            Output output = function.Outputs.First(x => x.PairingInfo.Handle == outputHandle);
            // An output whose index matches no function dependency, including "0xFFFF", makes
            // First throw.
            Dependency dependency = function.Dependencies.First(x => x.Index == output.DependencyIndex);

            return dependency;
        }
    }
}
