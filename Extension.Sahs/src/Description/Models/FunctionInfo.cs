/*
 * XML mapping of one <function> info element, with every attribute kept as a raw string. The
 * XmlRoot name lets XmlSerializer read it straight from a reader positioned on a <function>
 * element, which is how ExternalDataSerilaizer reads each entry.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    [XmlRoot("function")]
    public class FunctionInfo
    {
        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("stringId")]
        public string StringId { get; set; }
        [XmlAttribute("handle")]
        public string Handle { get; set; }
        [XmlAttribute("description")]
        public string Description { get; set; }
        [XmlAttribute("deprecation")]
        public string Deprecation { get; set; }
        [XmlAttribute("fixed")]
        public string Fixed { get; set; }

    }
}
