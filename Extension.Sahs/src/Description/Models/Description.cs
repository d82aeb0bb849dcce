/*
 * XML root mapping: a <description> element whose <device> child is read into DeviceDescription.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    [XmlRoot("description")]
    public class Description
    {
        [XmlElement("device")]
        public DeviceDescription DeviceDescription { get; set; }
    }
}
