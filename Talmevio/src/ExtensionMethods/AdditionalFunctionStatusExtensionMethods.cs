/*
 * Turns an AdditionalFunctionStatus into display text. Hidden and NoVisible both show "-",
 * LuminaireClosed shows the localized base-brightness text, and the three states from the device
 * show their localized names. Any unlisted value gives an empty string.
 */
using Extension.DALI.Localization;
using Extension.DALI.Model;

namespace lanleLor.Talmevio.ExtensionMethods
{
    public static class AdditionalFunctionStatusExtensionMethods
    {
        public static string Render(this AdditionalFunctionStatus status)
        {
            switch (status)
            {
                case AdditionalFunctionStatus.Hidden:
                    return "-";
                case AdditionalFunctionStatus.Inactive:
                    return LocalizableStrings.Messages["Inactive"].ToString();
                case AdditionalFunctionStatus.Active:
                    return LocalizableStrings.Messages["Active"].ToString();
                case AdditionalFunctionStatus.Standby:
                    return LocalizableStrings.Messages["Standby"].ToString();
                case AdditionalFunctionStatus.LuminaireClosed:
                    return LocalizableStrings.Messages["BasisBrightness"].ToString();
                case AdditionalFunctionStatus.NoVisible:
                    return "-";
                default:
                    return string.Empty;
            }
        }
    }
}
