/*
 * XML-bound description of a single flag inside a flag set, with its index, handle, name and
 * description kept exactly as the XML attribute strings.
 */
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models
{
    [System.Serializable]
    public class FlagTag
    {
        [XmlAttribute("index")]
        public string Index { get; set; }

        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }
    }
}
