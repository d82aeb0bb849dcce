/*
 * Renders a test status by looking up its enum member name in the localized messages, so each
 * member needs an entry.
 */
using Extension.DALI.Localization;
using Extension.DALI.Model;

namespace Extension.DALI.ExtensionMethods
{
    public static class EmergencyTestStatusExtensionMethod
    {
        public static string Render(this EmergencyTestStatus emergencyTestStatus)
        {
            return LocalizableStrings.Messages[emergencyTestStatus.ToString()].ToString();
        }
    }
}
