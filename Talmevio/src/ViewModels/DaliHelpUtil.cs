/*
 * Finds the help document for the current device category by extracting language-specific help
 * files embedded in this assembly. The page table is built once, on the first lookup, using the
 * thread's UI culture at that moment; later culture changes do not rebuild it. The category, table
 * and assembly are static, so Initialize switches the category for every instance. The constructor
 * must run before the first lookup, because it sets the assembly the resources are read from. TALMEVIO
 * devices always get the single TALMEVIO page, whatever page is asked for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using lanleLor.Base.Help;

namespace lanleLor.Talmevio.ViewModels
{
    internal class DaliHelpUtil
    {
        /// <summary>
        /// Defaults to DALI, so lookups made before Initialize return the per-category pages.
        /// </summary>
        private static DaliDeviceCategory _deviceCategory = DaliDeviceCategory.DALI;
        private static Dictionary<DaliPageCategory, string> _helpFilePages;
        
        private static Assembly _executingAssembly;

        public DaliHelpUtil()
        {
            _executingAssembly = Assembly.GetExecutingAssembly();
        }

        private static Dictionary<DaliPageCategory, string> HelpFilePages
        {
            get { return _helpFilePages ?? (_helpFilePages = GetHelpFiles()); }
        }

        internal void Initialize(DaliDeviceCategory category)
        {
            _deviceCategory = category;
        }

        internal string GetFirstPage()
        {
            return GetFile(DaliPageCategory.Complete);
        }

        internal string GetFile(DaliPageCategory category)
        {
            switch (_deviceCategory)
            {
                case DaliDeviceCategory.TALMEVIO:
                    // For TALMEVIO devices the requested page category is ignored.
                    return HelpFilePages[DaliPageCategory.TALMEVIO];

                case DaliDeviceCategory.DALI:
                    // A category with no entry in the table makes the indexer throw
                    // KeyNotFoundException.
                    return HelpFilePages[category];

                default:
                    throw new ArgumentException();
            }
        }

        private static Dictionary<DaliPageCategory, string> GetHelpFiles()
        {
            // Every file is extracted while the table is built, so the first lookup pays for all
            // seven extractions, not only for the page asked for.
            return new Dictionary<DaliPageCategory, string>
                {
                    {
                        DaliPageCategory.Complete, GetHelpFileName("DLRSHelp_complete_{0}.mht")
                    },
                    {
                        DaliPageCategory.General, GetHelpFileName("DLRSHelp_general_{0}.html")
                    },
                    {
                        DaliPageCategory.Output, GetHelpFileName("DLRSHelp_output_{0}.mht")
                    },
                    {
                        DaliPageCategory.All, GetHelpFileName("DLRSHelp_all_{0}.html")
                    },
                    {
                        DaliPageCategory.LightControllerGroup, GetHelpFileName("DLRSHelp_G1-Gx-controller_{0}.html")
                    },
                    {
                        DaliPageCategory.Emergency, GetHelpFileName("DLRSHelp_emergency_{0}.html")
                    },
                    {
                        DaliPageCategory.TALMEVIO, GetHelpFileName("TALMEVIOHelp_{0}.html")
                    }
                };
        }

        private static string GetHelpFileName(string pattern)
        {
            // Example: with UI culture de-DE, the pattern TALMEVIOHelp_{0}.html gives the resource name
            // lanleLor.Talmevio.Help.TALMEVIOHelp_de-DE.html and the extension .html.
            string helpFile = "lanleLor.Talmevio.Help." + string.Format(pattern, Thread.CurrentThread.CurrentUICulture.Name);
            string extension = Path.GetExtension(helpFile);
            // GetManifestResourceStream returns null when no resource has that name, as for a
            // culture without bundled help files.
            return HelpUtils.ExtractHelp(_executingAssembly.GetManifestResourceStream(helpFile), extension);
        }
    }
}
