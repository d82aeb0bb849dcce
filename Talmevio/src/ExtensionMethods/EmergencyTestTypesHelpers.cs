/*
 * Turns an emergency test type into display text. It reads the Description attribute on the enum
 * value and uses that as a key into the localized messages.
 */
using System.ComponentModel;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Utils;

namespace lanleLor.Talmevio.ExtensionMethods
{
    public static class EmergencyTestTypesHelpers
    {
        public static string Render(this EmergencyTestTypes emergencyTestType)
        {
            var descriptionAttribute = ReflectionUtils.ExtractAttributeFromEnumValue<DescriptionAttribute>(emergencyTestType);
            return LocalizableStrings.Messages[descriptionAttribute.Description].ToString();
        }
    }
}
