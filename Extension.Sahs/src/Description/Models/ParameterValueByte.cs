/*
 * XmlSerializer model of a byte value parameter. Its location, mask, default and min/max bounds
 * all stay unparsed attribute strings, so no range is checked at this level.
 */
using Extension.Elvotix.Description.Models.Info;
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class ParameterValueByte : IParameter, IDependencyIndex
    {
        [XmlAttribute("index")]
        public string Index { get; set; }

        [XmlAttribute("id")]
        public string Id { get; set; }

        /// <summary>
        /// GetParameterDependency reads this through IDependencyIndex and matches it against the
        /// function's dependency indexes.
        /// </summary>
        [XmlAttribute("dependencyIndex")]
        public string DependencyIndex { get; set; }

        [XmlAttribute("offset")]
        public string Offset { get; set; }

        [XmlAttribute("mask")]
        public string Mask { get; set; }

        [XmlAttribute("default")]
        public string Default { get; set; }

        [XmlAttribute("min")]
        public string Min { get; set; }

        [XmlAttribute("max")]
        public string Max { get; set; }

        /// <summary>
        /// Excluded from XML. It stays null until ReadParametersInfoStep finds an info with the
        /// same Id.
        /// </summary>
        [XmlIgnore]
        public ParameterInfo ParameterInfo { get; set; }
    }
}
