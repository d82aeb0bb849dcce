/*
 * XML-bound description of one element. Id is a hexadecimal string compared with the two-byte
 * element token value. Name builds slash-separated element paths and also identifies the root
 * element, the one named "description".
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models
{
    [System.Serializable]
	public class ElementTag
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("parents")]
        public string Parents { get; set; }

        [XmlAttribute("attributeGroup")]
        public string AttributeGroup { get; set; }
        
        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlElement("attributeTag")]
        public List<AttributeTag> AttributeTags { get; set; }
    }

}
