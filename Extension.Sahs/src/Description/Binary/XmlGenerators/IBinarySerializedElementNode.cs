/*
 * A node that turns itself into an XElement.
 */
using System.Xml.Linq;

namespace Extension.Elvotix.Description.Binary.XmlGenerators
{
    public interface IBinarySerializedElementNode
    {
        XElement ToXmlNode();
    }
}
