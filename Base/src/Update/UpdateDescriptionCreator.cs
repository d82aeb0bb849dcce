/*
 * Describes assemblies for updates: a plug-in by its file, version and the text its plug-in
 * description gives for the branding, and a whole release (core files at the release's version,
 * plus the plug-ins of its folder) as the update server publishes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Updates;

namespace lanleLor.Update
{
    public class UpdateDescriptionCreator
    {
        /// <summary>
        /// The program's core: the executable and the framework assemblies it ships with.
        /// </summary>
        public static readonly string[] CoreFiles = { "Application.exe", "Base.dll", "GUI.dll" };

        private readonly ILocalAssemblyProvider _localAssemblyProvider;

        public UpdateDescriptionCreator(ILocalAssemblyProvider localAssemblyProvider)
        {
            _localAssemblyProvider = localAssemblyProvider;
        }

        public T GetDescription<T>(Assembly assembly, BrandingMode branding) where T : AssemblyDescription, new()
        {
            var name = assembly.GetName();
            var info = GetPluginDescription(assembly, branding) ?? name.Name;
            return new T
            {
                Name = info,
                UserFriendlyName = info,
                File = Path.GetFileName(assembly.Location),
                Version = name.Version,
                Metadata = new Metadata { Info = info }
            };
        }

        public UpdateDescription CreateUpdateDescription(System.Version release, BrandingMode branding, string package)
        {
            return new UpdateDescription
            {
                Package = package,
                CoreAssemblies = CoreFiles.Select(file => new AssemblyDescription
                {
                    Name = Path.GetFileNameWithoutExtension(file),
                    UserFriendlyName = Path.GetFileNameWithoutExtension(file),
                    File = file,
                    Version = release
                }).ToList(),
                PluginAssemblies = _localAssemblyProvider.GetPluginAssemblies()
                                                         .Select(assembly => GetDescription<AssemblyDescription>(assembly, branding))
                                                         .ToList()
            };
        }

        /// <summary>
        /// The text of the assembly's first plug-in description that can be created; null when it
        /// has none.
        /// </summary>
        private static string GetPluginDescription(Assembly assembly, BrandingMode branding)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                types = exception.Types.Where(type => type != null).ToArray();
            }

            foreach (var type in types.Where(type => type.IsClass && !type.IsAbstract && typeof(IPluginDescription).IsAssignableFrom(type)))
            {
                try
                {
                    return ((IPluginDescription)Activator.CreateInstance(type)).GetPluginDescription(branding);
                }
                catch (Exception)
                {
                    // A description that needs more than a parameterless constructor.
                }
            }
            return null;
        }
    }
}
