/*
 * Lists the two kinds of XML file and declares a generator that turns serialized element nodes
 * into an XmlFile.
 */
using System.Collections.Generic;

namespace Extension.Elvotix.Description.Binary.XmlGenerators
{
    public enum XmlFileType
    {
        Description,
        Layout
    }

    public interface IXmlGenerator
    {
        XmlFile Generate(IEnumerable<IBinarySerializedElementNode> binaryElementNode);
    }
}
