/*
 * Loads the overview, licence and release-notes texts from files under a relative Resources
 * folder, which resolves against the current working directory. File names are chosen by the
 * current brand mode and UI culture. Each getter returns the file's raw text, or logs an error and
 * returns a fixed failure string when no file exists. The licence lookup falls back to an en-US
 * file named after the brand mode. Licence and release notes are only German for de-DE, while the
 * overview uses the full culture name.
 */
using System.IO;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.Logger;
using lanleLor.Utils;

namespace lanleLor.Application.ViewModels.PresenterInfo
{
    public class PresenterInfo : IPresenterInfo
    {
        public string GetTextOverview(IBranding branding, ICultureInformationProvider cultureInformationProvider)
        {
            var overviewFileName = GetOverviewFileName(branding, cultureInformationProvider);
            if (File.Exists(overviewFileName))
            {
                return File.ReadAllText(overviewFileName);
            }
            Logger.GetLogger().LogError("Fatal error. Missing overview file: " + overviewFileName);
            return "Failed to load text overview";
        }

        /// <summary>
        /// The culture- and brand-specific file is tried first, then the en-US fallback. If both
        /// are missing, the logged path is the fallback one.
        /// </summary>
        public string GetTextLicense(IBranding branding, ICultureInformationProvider cultureInformationProvider)
        {
            var termsOfUseFileName = GetTermsOfUseFileName(branding, cultureInformationProvider);
            if (File.Exists(termsOfUseFileName))
            {
                return File.ReadAllText(termsOfUseFileName);
            }
            termsOfUseFileName = GetDefaultTermsOfUseFileName(branding);
            if(File.Exists(termsOfUseFileName))
            {
                return File.ReadAllText(termsOfUseFileName);
            }
            Logger.GetLogger().LogError("Fatal error. Missing license file: " + termsOfUseFileName);
            return "Failed to load license";
        }
        
        /// <summary>
        /// For example, de-DE with a brand whose suffix is X gives
        /// Resources\TermsOfUse_de-DE_X.rtf.
        /// </summary>
        string GetTermsOfUseFileName(IBranding branding, ICultureInformationProvider cultureInformationProvider)
        {
            var termsOfUseFileName = $"TermsOfUse_{GetCultureForTermsOfUse(cultureInformationProvider)}_{GetBrandingSuffixForTermsOfUse(branding)}.rtf";
            return Path.Combine("Resources", termsOfUseFileName);
        }

        string GetDefaultTermsOfUseFileName(IBranding branding)
        {
            // This uses the BrandingMode member name rather than the suffix mapping, so the
            // fallback files must be named after the enum members.
            var termsOfUseFileName = $"TermsOfUse_{"en-US"}_{branding.CurrentBranding}.rtf";
            return Path.Combine("Resources", termsOfUseFileName);
        }
        
        /// <summary>
        /// Only three brand modes get their own suffix, and every other mode falls through to the
        /// shared default suffix.
        /// </summary>
        string GetBrandingSuffixForTermsOfUse(IBranding branding)
        {
            switch (branding.CurrentBranding)
            {
                case BrandingMode.ControlTool:
                    return "Zalriza";
                case BrandingMode.Melveto:
                    return "Melveto";
                case BrandingMode.Quasario:
                    return "Quasario";
            }
            return  "DRAVEVIO_MELMENEX";
        }

        /// <summary>
        /// Any culture other than exactly de-DE, including de-AT or de-CH, maps to en-US.
        /// </summary>
        string GetCultureForTermsOfUse(ICultureInformationProvider cultureInformationProvider)
        {
            if(cultureInformationProvider.GetCurrentCultureInfo().Name == "de-DE")
            {
                return "de-DE";
            }
            return "en-US";
        }

        /// <summary>
        /// Unlike the licence, the overview uses the full culture name with no English fallback, so
        /// fr-FR looks for Overview.fr-FR_&lt;name&gt;.rtf. Unlisted brand modes get the default
        /// name.
        /// </summary>
        string GetOverviewFileName(IBranding branding, ICultureInformationProvider cultureInformationProvider)
        {
            var deviceName = "DRAVEVIO";
            switch (branding.CurrentBranding)
            {
                case BrandingMode.KnxElec:
                    deviceName = "DRAVEVIO";
                    break;
                case BrandingMode.Zalriza:
                    deviceName = "MELMENEX";
                    break;
                case BrandingMode.Melveto:
                    deviceName = "Melveto";
                    break;
                default:
                    deviceName = "DRAVEVIO";
                    break;
            }
            var overviewFileName = $"Overview.{cultureInformationProvider.GetCurrentCultureInfo().Name}_{deviceName}.rtf";
            return $"Resources\\{overviewFileName}";
        }

        /// <summary>
        /// The culture is chosen as for the licence, but the file is named by the brand mode's enum
        /// name with the culture last, e.g. ReleaseNotes_&lt;mode&gt;_en-US.rtf, and there is no
        /// fallback.
        /// </summary>
        public string GetTextReleaseNotes(IBranding branding, ICultureInformationProvider cultureInformationProvider)
        {
            string culture;
            if(cultureInformationProvider.GetCurrentCultureInfo().Name == "de-DE")
            {
                culture = "de-DE";
            }
            else
            {
                culture = "en-US";
            }
            string fileName = $"Resources\\{$"ReleaseNotes_{branding.CurrentBranding}_{culture}"}.rtf";
            if(File.Exists(fileName))
            {
                return File.ReadAllText(fileName);
            }
            Logger.GetLogger().LogError("Fatal error. Missing license file: " + fileName);
            return "Failed to load release notes";
        }
    }
}
