/*
 * XML mapping of one <output> of a function, shaped like Input but without maxConnections.
 * Dependency and PairingInfo are not read from XML and stay null until code assigns them.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class Output
    {
        [XmlAttribute("pairingId")]
        public string PairingId { get; set; }

        [XmlAttribute("index")]
        public string Index { get; set; }

        [XmlAttribute("dependencyIndex")]
        public string DependencyIndex { get; set; }

        [XmlIgnore]
        public Dependency Dependency { get; set; }

        [XmlIgnore]
        public Info.PairingInfo PairingInfo { get; set; }
    }
}
