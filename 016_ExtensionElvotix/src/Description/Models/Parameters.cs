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
    }
}
