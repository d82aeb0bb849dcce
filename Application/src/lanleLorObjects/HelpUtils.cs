/*
 * The program's help-page finder: the culture comes from the culture provider, the page from the
 * embedded resources of the program's assemblies (lanleLor.Base.Help.HelpUtils does the work).
 */
using System;
using System.Reflection;
using lanleLor.Base.Interfaces;

namespace lanleLor.Application.lanleLorObjects
{
    public class HelpUtils : IHelpUtils
    {
        private readonly ICultureInformationProvider _cultureInformationProvider;

        public HelpUtils(ICultureInformationProvider cultureInformationProvider)
        {
            _cultureInformationProvider = cultureInformationProvider;
        }

        public Uri GetHelpSource(string resourceName)
        {
            return Base.Help.HelpUtils.GetHelpSource(resourceName, _cultureInformationProvider.GetCurrentCultureInfo().Name);
        }

        /// <summary>
        /// Null when the assembly holds the page in neither culture.
        /// </summary>
        public Uri GetHelpSource(string resourceName, Assembly assembly)
        {
            return Base.Help.HelpUtils.GetHelpSource(resourceName, assembly, _cultureInformationProvider.GetCurrentCultureInfo().Name);
        }
    }
}
