/*
 * Maps a pairing element's attributes to properties through XmlSerializer, keeping ids, command
 * and handle as raw strings.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models.Info
{
    /// <summary>
    /// For deserialization of pairing section from the device description
    /// </summary>
    [Serializable]
    [XmlRoot("pairing")]
    public class PairingInfo
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("stringId")]
        public string StringId { get; set; }

        [XmlAttribute("datapointTypeId")]
        public string DatapointTypeId { get; set; }

        [XmlAttribute("command")]
        public string Command { get; set; }

        /// <summary>
        /// Secret, Virtual and Storable default to false when their attribute is missing.
        /// </summary>
        [XmlAttribute("secret")]
        public bool Secret { get; set; }

        [XmlAttribute("virtual")]
        public bool Virtual { get; set; }

        [XmlAttribute("storable")]
        public bool Storable { get; set; }

        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("deprecation")]
        public string Deprecation { get; set; }

        /// <summary>
        /// Not read from XML; it stays null after deserialization until other code assigns it.
        /// </summary>
        [XmlIgnore]
        public DatapointTypeInfo DatapointTypeInfo { get; set; }
    }
}
