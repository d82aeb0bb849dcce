/*
 * Holds one channel entry of an XML device description. XmlSerializer fills the attributes and the
 * repeated functionReference elements. Function, Dependency and ChannelInfo carry XmlIgnore, so
 * reading leaves them null for other code to set.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class Channel
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("dependencyId")]
        public string DependencyId { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlAttribute("stringId")]
        public string StringId { get; set; }

        [XmlAttribute("defaultFunctionId")]
        public string DefaultFunctionId { get; set; }

        [XmlElement("functionReference")]
        public List<FunctionReference> FunctionReferences { get; set; }

        /// <summary>
        /// Kept as text; ParameterResolver parses it as hexadecimal, so "0A" matches channel 10,
        /// and it skips a null Index.
        /// </summary>
        [XmlAttribute("index")]
        public string Index { get; set; }

        [XmlAttribute("dependencyIndex")]
        public string DependencyIndex { get; set; }

        [XmlIgnore]
        public Function Function { get; set; }

        [XmlIgnore]
        public Dependency Dependency { get; set; }

        [XmlIgnore]
        public Info.ChannelInfo ChannelInfo { get; set; }
    }
}
