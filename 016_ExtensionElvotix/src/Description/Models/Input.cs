using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class Input
    {
        [XmlAttribute("pairingId")]
        public string PairingId { get; set; }
        [XmlAttribute("maxConnections")]
        public string MaxConnections { get; set; }
    }
}
