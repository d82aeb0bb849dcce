/*
 * XmlSerializer model for a root "device" element, holding identifying text about a device. Id,
 * manufacturer, handle, article number, tag, description and deprecation are read verbatim from
 * attributes, with no parsing or checks.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models.Info
{
    [Serializable]
    [XmlRoot("device")]
    public class DeviceInfo
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("manufacturer")]
        public string Manufacturer { get; set; }

        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlAttribute("articleNumber")]
        public string ArticleNumber { get; set; }

        [XmlAttribute("tag")]
        public string Tag { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("deprecation")]
        public string Deprecation { get; set; }
    }
}
