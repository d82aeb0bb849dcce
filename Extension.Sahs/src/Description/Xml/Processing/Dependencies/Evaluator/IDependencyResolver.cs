/*
 * Resolves dependencies at several levels of a device description: all channels that have a single
 * function, one channel for a selected function id, and one input or output of a function.
 */
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator
{
    public interface IDependencyResolver
    {
        void ResolveChannelsWithOneFunction(DeviceDescription deviceDescription);
        void ResolveChannel(DeviceDescription deviceDescription, Channel channel, string selectedFunctionId);
        void ResolveInput(DeviceDescription deviceDescription, Function function, Input input);
        void ResolveOutput(DeviceDescription deviceDescription, Function function, Output output);
    }
}
