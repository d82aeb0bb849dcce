/*
 * Contract for the assemblies in a program folder: the folder and the plug-ins it holds.
 */
using System.Collections.Generic;
using System.Reflection;

namespace lanleLor.Update
{
    public interface ILocalAssemblyProvider
    {
        string Directory { get; }

        IEnumerable<Assembly> GetPluginAssemblies();
    }
}
