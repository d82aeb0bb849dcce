/*
 * Reads a layout stream into serialized element nodes, each of which can become an XElement.
 */
using System.Collections.Generic;
using System.IO;
using Extension.Elvotix.Description.Binary.XmlGenerators;

namespace Extension.Elvotix.Description.Binary.Layout.Tokens
{
    public interface IBinaryLayoutElementsGenerator
    {
        IEnumerable<IBinarySerializedElementNode> Generate(Stream stream);
    }
}
