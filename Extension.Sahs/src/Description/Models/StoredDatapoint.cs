/*
 * XML mapping of a <storedDatapoint> element that holds only its pairingId, as a raw string.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class StoredDatapoint
    {
        [XmlAttribute("pairingId")]
        public string PairingId { get; set; }
    }
}
