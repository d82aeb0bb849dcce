/*
 * Maps a state element's attributes through XmlSerializer into plain properties, with Length as
 * the only numeric field.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models.Info
{
    /// <summary>
    /// For deserialization of state section from the device description
    /// </summary>
    [Serializable]
    [XmlRoot("state")]
    public class StateInfo
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("stringId")]
        public string StringId { get; set; }

        /// <summary>
        /// Defaults to 0 when the attribute is absent; text that is not an integer makes
        /// deserialization throw.
        /// </summary>
        [XmlAttribute("length")]
        public int Length { get; set; }

        [XmlAttribute("format")]
        public string Format { get; set; }

        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("deprecation")]
        public string Deprecation { get; set; }
    }
}
