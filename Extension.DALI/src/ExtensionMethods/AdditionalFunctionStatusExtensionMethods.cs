/*
 * Turns an additional-function status into display text. InFailure and DaliFunctionTest show a
 * dash. Inactive, Active, Standby and BasisBrightness use the localized text stored under their
 * own names.
 */
using Extension.DALI.Model;
using Extension.DALI.Localization;

namespace Extension.DALI.ExtensionMethods
{
    public static class AdditionalFunctionStatusExtensionMethods
    {
        public static string Render(this AdditionalFunctionStatus status)
        {
            switch (status)
            {
                case AdditionalFunctionStatus.InFailure:
                    return "-";
                case AdditionalFunctionStatus.Inactive:
                    return LocalizableStrings.Messages["Inactive"].ToString();
                case AdditionalFunctionStatus.Active:
                    return LocalizableStrings.Messages["Active"].ToString();
                case AdditionalFunctionStatus.Standby:
                    return LocalizableStrings.Messages["Standby"].ToString();
                case AdditionalFunctionStatus.BasisBrightness:
                    return LocalizableStrings.Messages["BasisBrightness"].ToString();
                case AdditionalFunctionStatus.DaliFunctionTest:
                    return "-";
                // Any other value, such as an undefined cast integer, renders as an empty string.
                default:
                    return string.Empty;
            }
        }
    }
}
