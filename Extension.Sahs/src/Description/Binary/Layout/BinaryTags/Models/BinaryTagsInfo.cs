/*
 * Root of the binaryTags XML document, holding wrapped lists of instruction, flag set, attribute
 * group and element definitions. BinaryLayoutElementsGenerator searches ElementTags by hexadecimal
 * id to name the elements it finds in a layout stream.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models
{
    [XmlRoot("binaryTags")]
    [System.Serializable]
    public class BinaryTagsInfo
    {
        [XmlArray("instructions")]
        [XmlArrayItem("instructionTag")]
        public List<InstructionTag> Instructions { get; set; }

        [XmlArray("flagSets")]
        [XmlArrayItem("flagSet")]
        public List<FlagSet> Flags { get; set; }

        [XmlArray("attributeGroups")]
        [XmlArrayItem("attributeGroup")]
        public List<AttributeGroup> AttributeGroups { get; set; }

        [XmlArray("elements")]
        [XmlArrayItem("elementTag")]
        public List<ElementTag> ElementTags { get; set; }
    }

}
