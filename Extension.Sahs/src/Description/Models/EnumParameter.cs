/*
 * XML mapping of a <parameterEnum> element with its attributes and the <enum> entries placed
 * directly inside it. ParameterInfo is not read from XML and stays null until code assigns it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class EnumParameter : IParameter, IDependencyIndex
    {
        [XmlAttribute("index")]
        public string Index { get; set; }

        [XmlAttribute("dependencyIndex")]
        public string DependencyIndex { get; set; }

        [XmlIgnore]
        public Info.ParameterInfo ParameterInfo { get; set; }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("flags")]
        public string Flags { get; set; }

        [XmlAttribute("defaultKey")]
        public string DefaultKey { get; set; }

        /// <summary>
        /// XmlElement on a list maps repeated &lt;enum&gt; children with no wrapper element.
        /// </summary>
        [XmlElement("enum")]
        public List<Enum> Enums { get; set; }
    }

    /// <summary>
    /// Inside this namespace, the unqualified name Enum refers to this class rather than
    /// System.Enum.
    /// </summary>
    [Serializable]
    public class Enum
    {
        [XmlAttribute("stringId")]
        public string Id { get; set; }
    }
}
