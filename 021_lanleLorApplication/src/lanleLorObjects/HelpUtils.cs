/*
 * Finds a help page among an assembly's embedded resources and writes it to the help folder in
 * the user's temporary directory, where the help browser opens it. A "{0}" in the resource name
 * stands for the presentation culture; a page missing in that culture is taken in en-US.
 */
using System;
using System.IO;
using System.Reflection;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;

namespace lanleLor.Application.lanleLorObjects
{
    public class HelpUtils : IHelpUtils
    {
        private const string DefaultCulture = "en-US";

        private readonly ICultureInformationProvider _cultureInformationProvider;
        private readonly string _helpDirectory = Path.Combine(Path.GetTempPath(), "lanleLorHelp");

        public HelpUtils(ICultureInformationProvider cultureInformationProvider)
        {
            _cultureInformationProvider = cultureInformationProvider;
        }

        public Uri GetHelpSource(string resourceName)
        {
            return GetHelpSource(resourceName, typeof(HelpUtils).Assembly);
        }

        /// <summary>
        /// Null when the assembly holds the page in neither culture.
        /// </summary>
        public Uri GetHelpSource(string resourceName, Assembly assembly)
        {
            var name = string.Format(resourceName, _cultureInformationProvider.GetCurrentCultureInfo().Name);
            var stream = assembly.GetManifestResourceStream(name);
            if (stream == null)
            {
                name = string.Format(resourceName, DefaultCulture);
                stream = assembly.GetManifestResourceStream(name);
            }
            if (stream == null)
            {
                Logger.GetLogger().LogWarning("Help page {0} not found in {1}", name, assembly.GetName().Name);
                return null;
            }

            Directory.CreateDirectory(_helpDirectory);
            var file = Path.Combine(_helpDirectory, name);
            using (stream)
            using (var output = File.Create(file))
            {
                stream.CopyTo(output);
            }
            return new Uri(file);
        }
    }
}
