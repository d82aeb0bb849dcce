/*
 * The assemblies in a program folder (the running program's, or a release's on the update
 * server): plug-ins are the assemblies that build on the framework, other than the core ones. An
 * assembly that cannot be loaded here is left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Utils.Files;

namespace lanleLor.Update
{
    public class LocalAssemblyProvider : ILocalAssemblyProvider
    {
        public LocalAssemblyProvider(IFileSystem fileSystem)
            : this(fileSystem.ProgramDirectory)
        {
        }

        public LocalAssemblyProvider(string directory)
        {
            Directory = directory;
        }

        public string Directory { get; }

        public IEnumerable<Assembly> GetPluginAssemblies()
        {
            var frameworkName = typeof(IBranding).Assembly.GetName().Name;
            var assemblies = new List<Assembly>();
            foreach (var file in System.IO.Directory.GetFiles(Directory, "*.dll"))
            {
                if (UpdateDescriptionCreator.CoreFiles.Contains(Path.GetFileName(file), StringComparer.OrdinalIgnoreCase))
                    continue;
                try
                {
                    var assembly = Assembly.LoadFrom(file);
                    if (assembly.GetReferencedAssemblies().Any(reference => reference.Name == frameworkName))
                        assemblies.Add(assembly);
                }
                catch (Exception exception) when (exception is BadImageFormatException || exception is FileLoadException || exception is FileNotFoundException)
                {
                    Logger.GetLogger().LogInfo("{0} is not a plug-in: {1}", Path.GetFileName(file), exception.Message);
                }
            }
            return assemblies;
        }
    }
}
