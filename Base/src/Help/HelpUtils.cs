/*
 * Finds a help page among the embedded resources of the program's assemblies and writes it to the
 * help folder in the user's temporary directory, where the help browser opens it. A "{0}" in the
 * resource name stands for the culture; a page missing in that culture is taken in en-US.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using lanleLor.Base.Logger;

namespace lanleLor.Base.Help
{
    public static class HelpUtils
    {
        private const string DefaultCulture = "en-US";

        private static readonly string HelpDirectory = Path.Combine(Path.GetTempPath(), "lanleLorHelp");

        /// <summary>
        /// Looks in every loaded assembly (each plug-in embeds its own pages), in the current UI culture.
        /// </summary>
        public static Uri GetHelpSource(string resourceName)
        {
            return GetHelpSource(resourceName, CultureInfo.CurrentUICulture.Name);
        }

        public static Uri GetHelpSource(string resourceName, string cultureName)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .FirstOrDefault(a => HasResource(a, string.Format(resourceName, cultureName)) || HasResource(a, string.Format(resourceName, DefaultCulture)));
            if (assembly == null)
            {
                Logger.Logger.GetLogger().LogWarning("Help page {0} not found", resourceName);
                return null;
            }
            return GetHelpSource(resourceName, assembly, cultureName);
        }

        /// <summary>
        /// Null when the assembly holds the page in neither culture.
        /// </summary>
        public static Uri GetHelpSource(string resourceName, Assembly assembly, string cultureName)
        {
            var name = string.Format(resourceName, cultureName);
            var stream = assembly.GetManifestResourceStream(name);
            if (stream == null)
            {
                name = string.Format(resourceName, DefaultCulture);
                stream = assembly.GetManifestResourceStream(name);
            }
            if (stream == null)
            {
                Logger.Logger.GetLogger().LogWarning("Help page {0} not found in {1}", name, assembly.GetName().Name);
                return null;
            }

            Directory.CreateDirectory(HelpDirectory);
            var file = Path.Combine(HelpDirectory, name);
            using (stream)
            using (var output = File.Create(file))
            {
                stream.CopyTo(output);
            }
            return new Uri(file);
        }

        /// <summary>
        /// The path of the written page; null when there is no page (a null stream).
        /// </summary>
        public static string ExtractHelp(Stream helpStream, string extension)
        {
            if (helpStream == null)
                return null;

            Directory.CreateDirectory(HelpDirectory);
            var file = Path.Combine(HelpDirectory, Guid.NewGuid().ToString("N") + extension);
            using (helpStream)
            using (var output = File.Create(file))
            {
                helpStream.CopyTo(output);
            }
            return file;
        }

        private static bool HasResource(Assembly assembly, string name)
        {
            try
            {
                return assembly.GetManifestResourceNames().Contains(name);
            }
            catch (NotSupportedException)
            {
                return false;
            }
        }
    }
}
