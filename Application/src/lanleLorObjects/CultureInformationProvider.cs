/*
 * The culture the program presents itself in: the "Presentation language" setting, or the
 * thread's UI culture while that is empty.
 */
using System.Globalization;
using System.Threading;
using lanleLor.Base.Interfaces;
using lanleLor.Configuration;

namespace lanleLor.Application.lanleLorObjects
{
    public class CultureInformationProvider : ICultureInformationProvider
    {
        private const string PresentationLanguageKey = "Presentation language";

        private readonly ISettingsManager _settingsManager;

        public CultureInformationProvider(ISettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public CultureInfo GetCurrentCultureInfo()
        {
            var language = _settingsManager.GetValue<string>(PresentationLanguageKey);
            return string.IsNullOrEmpty(language) ? Thread.CurrentThread.CurrentUICulture : new CultureInfo(language);
        }
    }
}
