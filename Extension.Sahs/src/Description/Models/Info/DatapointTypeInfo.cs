/*
 * XmlSerializer model for a root "datapointType" element. It describes one data point type by id,
 * KNX type, format, length, size, unit and text notes, all read from attributes.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models.Info
{
    [Serializable]
    [XmlRoot("datapointType")]
    public class DatapointTypeInfo
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("knxType")]
        public string KnxType { get; set; }

        [XmlAttribute("format")]
        public string Format { get; set; }

        /// <summary>
        /// Length is the only numeric field here. Its attribute must parse as an integer or
        /// deserialization fails, and an absent attribute leaves it at 0.
        /// </summary>
        [XmlAttribute("length")]
        public int Length { get; set; }

        [XmlAttribute("size")]
        public string Size { get; set; }

        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlAttribute("unit")]
        public string Unit { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("deprecation")]
        public string Deprecation { get; set; }
    }
}
