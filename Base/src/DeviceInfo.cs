/*
 * Description of one device type: its name, type number, channel counts and the properties the
 * program reads and writes. Written in the same xsd style as DeviceInfoProperty, so a description
 * can be read from an XML resource (root element DeviceInfo, Properties/Property children).
 */
using System.Xml.Serialization;

namespace lanleLor.Base
{
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class DeviceInfo
    {
        [XmlAttribute]
        public string DeviceName { get; set; }

        [XmlAttribute]
        public ushort DeviceType { get; set; }

        [XmlAttribute]
        public int NumberOfInputChannels { get; set; }

        [XmlAttribute]
        public int NumberOfOutputChannels { get; set; }

        [XmlArrayItem("Property", IsNullable = false)]
        public DeviceInfoProperty[] Properties { get; set; } = new DeviceInfoProperty[0];
    }
}
