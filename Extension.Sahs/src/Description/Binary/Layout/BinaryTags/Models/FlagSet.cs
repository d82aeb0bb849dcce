/*
 * XML-bound named set of flagTag entries, marked by its handle, with every value kept as a raw
 * string.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models
{
    [System.Serializable]
    public class FlagSet
    {
        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlElement("flagTag")]
        public List<FlagTag> FlagTags { get; set; }

    }

}
