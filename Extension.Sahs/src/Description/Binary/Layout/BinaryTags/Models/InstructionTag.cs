/*
 * XML-bound description of one instruction, with its id, handle and length kept as unparsed
 * strings from the XML attributes.
 */
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models
{
    [System.Serializable]
	public class InstructionTag
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlAttribute("length")]
        public string Length { get; set; }
    }

}
