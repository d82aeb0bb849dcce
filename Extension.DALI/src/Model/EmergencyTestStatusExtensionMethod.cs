/*
 * Fetches display text for a test status from the localized messages, using the enum member name
 * as the key.
 */
using Extension.DALI.Localization;

namespace Extension.DALI.Model
{
    public static class EmergencyTestStatusExtensionMethod
    {
        public static string Render(this EmergencyTestStatus emergencyTestStatus)
        {
            return LocalizableStrings.Messages[emergencyTestStatus.ToString()].ToString();
        }
    }
}
