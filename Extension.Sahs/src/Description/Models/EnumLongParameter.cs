/*
 * One <enumLong> entry of a ParameterEnumLong, pairing a stringId with its value, both kept as raw
 * strings.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class EnumLongParameter
    {
        [XmlAttribute("stringId")]
        public string Id { get; set; }

        [XmlAttribute("value")]
        public string Value { get; set; }
    }
}
