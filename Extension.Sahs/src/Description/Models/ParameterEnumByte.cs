/*
 * XmlSerializer model of a byte-sized enumeration parameter. Its options are repeated "enumByte"
 * children, while its location, mask and default key stay raw attribute strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Extension.Elvotix.Description.Models.Info;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class ParameterEnumByte : IParameter, IDependencyIndex
    {
        [XmlAttribute("index")]
        public string Index { get; set; }
        [XmlAttribute("id")]
        public string Id { get; set; }
        /// <summary>
        /// Read through IDependencyIndex by DeviceDescriptionUtil to find this parameter's
        /// dependency in its function.
        /// </summary>
        [XmlAttribute("dependencyIndex")]
        public string DependencyIndex { get; set; }
        [XmlAttribute("offset")]
        public string Offset { get; set; }
        [XmlAttribute("mask")]
        public string Mask { get; set; }
        [XmlAttribute("defaultKey")]
        public string DefaultKey { get; set; }

        [XmlElement("enumByte")]
        public List<EnumByte> EnumBytes { get; set; }

        /// <summary>
        /// Not serialized. It is attached by Id in ReadParametersInfoStep, and its Handle is how
        /// DeviceDescriptionUtil finds this parameter.
        /// </summary>
        [XmlIgnore]
        public ParameterInfo ParameterInfo { get; set; }
    }
}
