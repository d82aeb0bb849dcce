/* The model a parsing strategy makes of a binary block. */
namespace Extension.Elvotix.Communication.Parser
{
    public interface IParsedModel
    {
    }
}
