/*
 * Holds the XmlFile generated for a binary layout; the file is set once in the constructor and is
 * read-only afterwards.
 */
using Extension.Elvotix.Description.Binary.XmlGenerators;

namespace Extension.Elvotix.Description.Binary.Models
{
    public class BinaryLayout
    {
        public XmlFile XmlFile { get; private set; }

        public BinaryLayout(XmlFile xmlFile)
        {
            XmlFile = xmlFile;
        }
    }
}
