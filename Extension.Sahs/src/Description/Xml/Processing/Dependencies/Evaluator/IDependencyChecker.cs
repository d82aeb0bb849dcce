/*
 * Answers whether a parameter, input or output, named by a string handle, is enabled on a given
 * channel.
 */
namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator
{
    public interface IDependencyChecker
    {
        bool IsParameterEnabled(ushort channelIndex, string parameterHandle);
        bool IsInputEnabled(ushort channelIndex, string inputHandle);
        bool IsOutputEnabled(ushort channelIndex, string outputHandle);
    }
}
