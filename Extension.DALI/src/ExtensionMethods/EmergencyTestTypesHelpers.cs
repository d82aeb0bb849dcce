/*
 * Turns an emergency test type into display text by reading its Description attribute and using
 * that text as the key into the localized messages.
 */
using Extension.DALI.Model;
using Extension.DALI.Localization;
using lanleLor.Utils;
using System.ComponentModel;

namespace Extension.DALI.ExtensionMethods
{
    public static class EmergencyTestTypesHelpers
    {
        public static string Render(this EmergencyTestType emergencyTestType)
        {
            var description = emergencyTestType.ExtractAttributeFromEnumValue<DescriptionAttribute>().Description;
            return LocalizableStrings.Messages[description].ToString();
        }
    }
}
