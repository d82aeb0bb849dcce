/*
 * Renders a flag of an emergency test result as the localized Yes or No.
 */
using Extension.DALI.Localization;

namespace Extension.DALI.ExtensionMethods
{
    public static class BoolExtensionMethods
    {
        public static string Render(this bool value)
        {
            return LocalizableStrings.Messages[value ? "Yes" : "No"].ToString();
        }
    }
}
