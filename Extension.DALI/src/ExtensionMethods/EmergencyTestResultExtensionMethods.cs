/*
 * Renders a test result by using its enum name as the localization key, so every member needs a
 * matching entry.
 */
using Extension.DALI.Model;
using Extension.DALI.Localization;

namespace Extension.DALI.ExtensionMethods
{
    public static class EmergencyTestResultExtensionMethods
    {
        public static string Render(this EmergencyTestResult result)
        {
            return LocalizableStrings.Messages[result.ToString()].ToString();
        }
    }
}
