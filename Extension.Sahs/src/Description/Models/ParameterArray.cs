/*
 * XmlSerializer model of an array parameter, whose index, id, dependency index, offset and size
 * come from attributes as unparsed strings.
 */
using Extension.Elvotix.Description.Models.Info;
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class ParameterArray : IParameter, IDependencyIndex
    {
        [XmlAttribute("index")]
        public string Index { get; set; }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("dependencyIndex")]
        public string DependencyIndex { get; set; }

        [XmlAttribute("offset")]
        public string Offset { get; set; }

        [XmlAttribute("size")]
        public string Size { get; set; }

        /// <summary>
        /// Left out of the XML. ReadParametersInfoStep fills it afterwards by matching Id against
        /// the external parameter infos.
        /// </summary>
        [XmlIgnore]
        public ParameterInfo ParameterInfo { get; set; }
    }
}
