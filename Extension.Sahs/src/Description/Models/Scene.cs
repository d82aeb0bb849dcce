/*
 * XML mapping of one <scene>: a stringId attribute and a single <storedDatapoint> child.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class Scene
    {
        [XmlAttribute("stringId")]
        public string StringId { get; set; }
        [XmlElement("storedDatapoint")]
        public StoredDatapoint StoredDatapoint { get; set; }
    }
}
