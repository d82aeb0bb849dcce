/*
 * XML mapping of a <parameterValueLong> element. Every attribute, including default, min and max,
 * is kept as a raw string, so no numeric parsing or range check happens here. ParameterInfo is
 * ignored by the serializer and stays null until code assigns it.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class ParameterValueLong : IParameter, IDependencyIndex
    {
        [XmlAttribute("index")]
        public string Index { get; set; }

        [XmlAttribute("dependencyIndex")]
        public string DependencyIndex { get; set; }

        [XmlIgnore]
        public Info.ParameterInfo ParameterInfo { get; set; }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("dependencyId")]
        public string DependencyId { get; set; }

        [XmlAttribute("flags")]
        public string Flags { get; set; }

        [XmlAttribute("default")]
        public string Default { get; set; }

        [XmlAttribute("min")]
        public string Min { get; set; }

        [XmlAttribute("max")]
        public string Max { get; set; }
    }
}
