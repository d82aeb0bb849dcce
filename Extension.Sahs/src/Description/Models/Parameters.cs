/*
 * XML mapping of a <parameters> element that sorts its children by element name into one list per
 * parameter kind. Because every list uses XmlElement, the children sit directly under <parameters>
 * without wrappers and may appear in any mix. For example, <parameterEnum .../> entries land in
 * EnumParameters and <parameterValueByte .../> entries in ParameterValueBytes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class Parameters
    {
        [XmlElement("parameterEnumLong")]
        public List<ParameterEnumLong> ParameterEnumLongs { get; set; }

        [XmlElement("parameterValueLong")]
        public List<ParameterValueLong> ParameterValueLongs { get; set; }

        [XmlElement("parameterEnum")]
        public List<EnumParameter> EnumParameters { get; set; }

        [XmlElement("parameterValueShort")]
        public List<ParameterValueShort> ParameterValueShorts { get; set; }

        [XmlElement("parameterEnumByte")]
        public List<ParameterEnumByte> ParameterEnumBytes { get; set; }

        [XmlElement("parameterValueByte")]
        public List<ParameterValueByte> ParameterValueBytes { get; set; }

        [XmlElement("parameterArray")]
        public List<ParameterArray> ParameterArrays { get; set; }
    }
}
