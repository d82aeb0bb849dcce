/*
 * XmlSerializer model for a root "channel" element, with every field mapped from an attribute of
 * that element. Identifying and descriptive text (id, version, handle, tag, type, description,
 * deprecation) is kept as raw strings. Flags such as sensor, actuator, panel, hidden or
 * housekeeping become booleans.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models.Info
{
    [Serializable]
    [XmlRoot("channel")]
    public class ChannelInfo
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlAttribute("tag")]
        public string Tag { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }

        /// <summary>
        /// XmlSerializer reads bool attributes as xsd:boolean, so it accepts only "true", "false",
        /// "1" or "0" and throws on other text. An absent attribute leaves the flag false.
        /// </summary>
        [XmlAttribute("sensor")]
        public bool Sensor { get; set; }

        [XmlAttribute("actuator")]
        public bool Actuator { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("deprecation")]
        public string Deprecation { get; set; }

        [XmlAttribute("combined")]
        public bool Combined { get; set; }

        [XmlAttribute("sameLocation")]
        public bool SameLocation { get; set; }

        [XmlAttribute("panel")]
        public bool Panel { get; set; }

        [XmlAttribute("hidden")]
        public bool Hidden { get; set; }

        [XmlAttribute("rebootOnFunctionChange")]
        public bool RebootOnFunctionChange { get; set; }

        [XmlAttribute("readonlyDisplayName")]
        public bool ReadonlyDisplayName { get; set; }

        [XmlAttribute("houseKeeping")]
        public bool HouseKeeping { get; set; }
    }
}
