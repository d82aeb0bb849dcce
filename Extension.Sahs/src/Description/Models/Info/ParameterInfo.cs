/*
 * Maps a parameter element's attributes through XmlSerializer. Identifiers, handles and the access
 * level are kept as strings, and the numeric settings as ints.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models.Info
{
    /// <summary>
    /// For deserialization of parameter section from the device description
    /// </summary>
    [Serializable]
    [XmlRoot("parameter")]
    public class ParameterInfo
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("stringId")]
        public string StringId { get; set; }

        [XmlAttribute("datapointTypeId")]
        public string DatapointTypeId { get; set; }

        [XmlAttribute("enumDatapointTypeId")]
        public string EnumDatapointTypeId { get; set; }

        [XmlAttribute("handle")]
        public string Handle { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("deprecation")]
        public string Deprecation { get; set; }

        /// <summary>
        /// StepWidth and Factor become 0 when their attributes are absent. Non-integer text makes
        /// XmlSerializer throw during deserialization.
        /// </summary>
        [XmlAttribute("stepWidth")]
        public int StepWidth { get; set; }

        [XmlAttribute("factor")]
        public int Factor { get; set; }

        /// <summary>
        /// The four flags that follow default to false when their attribute is missing.
        /// </summary>
        [XmlAttribute("wizardOnly")]
        public bool WizardOnly { get; set; }

        [XmlAttribute("channelSelector")]
        public bool ChannelSelector { get; set; }

        [XmlAttribute("deviceChannelSelector")]
        public bool DeviceChannelSelector { get; set; }

        [XmlAttribute("sync")]
        public bool Sync { get; set; }

        [XmlAttribute("accessLevel")]
        public string AccessLevel { get; set; }
        /// <summary>
        /// Excluded from XML and null until other code assigns it; it is not derived from
        /// DatapointTypeId here.
        /// </summary>
        [XmlIgnore]
        public DatapointTypeInfo DatapointTypeInfo { get; set; }
    }
}
