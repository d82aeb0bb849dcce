/*
 * Turns a HeatingOrCoolingMode into display text by looking up its enum name in the localized
 * messages, and returns the bare enum name if that lookup throws.
 */
using System;
using Extension.Hvac.Localization;

namespace Extension.Hvac.Model
{
    public static class ExtensionMethods
    {
        public static string Render(this HeatingOrCoolingMode heatingOrCoolingMode)
        {
            try
            {
                return LocalizableStrings.Messages[heatingOrCoolingMode.ToString()].ToString();
            }
            catch (Exception) 
            {
                return heatingOrCoolingMode.ToString();
            }
        }
    }
}
