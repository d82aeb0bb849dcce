/*
 * Finds the program's assemblies: resolves an assembly that the runtime cannot bind from the
 * program's folder (satellite resources from the folder of the presentation language set in the
 * settings), and lists the plug-in assemblies there, those that build on the framework.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using lanleLor.Base.Logger;

namespace lanleLor.Configuration
{
    public static class AssemblyLoader
    {
        #region Constants

        private const string PresentationLanguageKey = "Presentation language";
        private const string ResourcesSuffix = ".resources";

        #endregion

        #region Fields

        private static ISettingsManager _settingsManager;
        private static string _directory = AppDomain.CurrentDomain.BaseDirectory;
        private static bool _initialized;

        #endregion

        /// <summary>
        /// Installs the resolver once; a second call only replaces the settings.
        /// </summary>
        public static void Init(ISettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
            _directory = AppDomain.CurrentDomain.BaseDirectory;
            if (_initialized)
                return;
            _initialized = true;
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }

        /// <summary>
        /// The assemblies in the program's folder that reference the framework assembly (Base),
        /// other than the program's own; an assembly that cannot be loaded is skipped.
        /// </summary>
        public static IEnumerable<Assembly> GetPluginAssemblies()
        {
            var frameworkName = typeof(ISettingsManager).Assembly.GetName().Name;
            var ownNames = new[] { frameworkName, typeof(AssemblyLoader).Assembly.GetName().Name };
            var assemblies = new List<Assembly>();
            foreach (var file in Directory.GetFiles(_directory, "*.dll"))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    if (ownNames.Contains(name.Name))
                        continue;
                    var assembly = Assembly.LoadFrom(file);
                    if (assembly.GetReferencedAssemblies().Any(reference => reference.Name == frameworkName))
                        assemblies.Add(assembly);
                }
                catch (Exception exception) when (exception is BadImageFormatException || exception is FileLoadException || exception is FileNotFoundException)
                {
                    Logger.GetLogger().LogInfo("Skipped {0}: {1}", Path.GetFileName(file), exception.Message);
                }
            }
            return assemblies;
        }

        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            var name = new AssemblyName(args.Name);
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.GetName().Name == name.Name);
            if (loaded != null)
                return loaded;

            var folder = _directory;
            if (name.Name.EndsWith(ResourcesSuffix, StringComparison.OrdinalIgnoreCase))
            {
                var culture = string.IsNullOrEmpty(name.CultureName) ? _settingsManager?.GetValue<string>(PresentationLanguageKey) : name.CultureName;
                if (string.IsNullOrEmpty(culture))
                    return null;
                folder = Path.Combine(_directory, culture);
            }

            var file = Path.Combine(folder, name.Name + ".dll");
            return File.Exists(file) ? Assembly.LoadFrom(file) : null;
        }
    }
}
