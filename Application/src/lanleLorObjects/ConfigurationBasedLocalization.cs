/*
 * Lists the interface languages offered to the user as the allowed values of the "Presentation
 * language" setting, each converted into a CultureInfo.
 */
using lanleLor.Configuration;
using lanleLor.Utils;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace lanleLor.Application.lanleLorObjects
{
    public class ConfigurationBasedLocalization : LocalizationBase
    {
        private readonly ISettingsManager _settingsManager;

        public ConfigurationBasedLocalization(ISettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public override IEnumerable<CultureInfo> AvailableCultures
        {
            // Evaluated lazily on each enumeration; a value that is not a valid culture name makes
            // the CultureInfo constructor throw.
            get { return _settingsManager.GetPossibleValues("Presentation language", false).Select(c => new CultureInfo(c)); }
        }
    }
}
