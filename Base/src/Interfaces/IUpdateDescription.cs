/*
 * The update server's description of a release: the program's core assemblies and its plug-ins.
 */
using System.Collections.Generic;
using lanleLor.Base.Updates;

namespace lanleLor.Base.Interfaces
{
    public interface IUpdateDescription
    {
        IEnumerable<IAssemblyDescription> CoreAssembliesDescriptions { get; }

        IEnumerable<IAssemblyDescription> PluginAssembliesDescriptions { get; }
    }
}
