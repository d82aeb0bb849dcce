/*
 * Turns a raw stream into one IParsedBinaryBlock in a single call.
 */
using System.IO;

namespace Extension.Elvotix.Communication.Parser
{
    public interface IBinaryParser
    {
        IParsedBinaryBlock Parse(Stream stream);
    }
}
