/*
 * An assembly (or a language) as the update description lists it and the updates tree shows it:
 * its file, the installed and the offered version, its metadata and cultures. In the description
 * file a version is the "Version" attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using lanleLor.Base.Updates;
using lanleLor.Utils;

namespace lanleLor.Update
{
    public class AssemblyDescription : IAssemblyDescription, IDescription
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string UserFriendlyName { get; set; }

        [XmlAttribute]
        public string File { get; set; }

        [XmlIgnore]
        public System.Version Version { get; set; }

        [XmlAttribute("Version")]
        public string VersionText
        {
            get => Version?.ToString();
            set => Version = string.IsNullOrEmpty(value) ? null : System.Version.Parse(value);
        }

        [XmlIgnore]
        public System.Version NewVersion { get; set; }

        [XmlIgnore]
        public AssemblyState AssemblyState { get; set; }

        [XmlIgnore]
        public bool Selected { get; set; }

        [XmlIgnore]
        public bool HasToBeSelected { get; set; }

        public Metadata Metadata { get; set; }

        [XmlArrayItem("Culture")]
        public List<string> Cultures { get; set; } = new List<string>();
    }
}
