/*
 * XmlSerializer model of one enumeration option, pairing a string id with its value, both kept as
 * raw attribute text.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class EnumByte
    {
        [XmlAttribute("stringId")]
        public string StringId { get; set; }

        [XmlAttribute("value")]
        public string Value { get; set; }
    }
}
