/*
 * The update server's description of a release (UpdateDescription.xml): the core assemblies and
 * the plug-ins it holds, and the name of the package (a zip of the release's files).
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Updates;

namespace lanleLor.Update
{
    [XmlRoot("UpdateDescription")]
    public class UpdateDescription : IUpdateDescription
    {
        public const string FileName = "UpdateDescription.xml";

        public static readonly XmlSerializer Serializer = new XmlSerializer(typeof(UpdateDescription));

        [XmlAttribute]
        public string Package { get; set; }

        [XmlArrayItem("Assembly")]
        public List<AssemblyDescription> CoreAssemblies { get; set; } = new List<AssemblyDescription>();

        [XmlArrayItem("Assembly")]
        public List<AssemblyDescription> PluginAssemblies { get; set; } = new List<AssemblyDescription>();

        IEnumerable<IAssemblyDescription> IUpdateDescription.CoreAssembliesDescriptions => CoreAssemblies;

        IEnumerable<IAssemblyDescription> IUpdateDescription.PluginAssembliesDescriptions => PluginAssemblies;
    }
}
